/*
 * Keeps tags keyed by their Id, so adding a second tag with the same Id throws.
 */
namespace media_transporter2.DataStructure
{
    public class NodeTagCollection : System.Collections.ObjectModel.KeyedCollection<int, NodeTag>
    {
        protected override int GetKeyForItem(NodeTag item)
        {
            return item.Id;
        }
    }
}
