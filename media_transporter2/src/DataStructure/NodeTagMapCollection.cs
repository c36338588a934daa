/*
 * An ordered list of node-tag relations that does not stop duplicates.
 */
using System.Collections.Generic;

namespace media_transporter2.DataStructure
{
    public class NodeTagMapCollection : List<NodeTagMap>
    {
    }
}
