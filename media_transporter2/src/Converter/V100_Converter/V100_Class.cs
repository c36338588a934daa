/*
 * Declares an empty class in the V100 converter namespace.
 */
namespace media_transporter2.Converter.V100_Converter
{
    class V100_Class
    {
    }
}
