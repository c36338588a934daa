/*
 * Keys node records by MAC address as a long, so a duplicate MAC throws on add.
 */
namespace media_transporter2.DataStructure
{
    public class StbNodeInfoCollection : System.Collections.ObjectModel.KeyedCollection<long, StbNodeInfo>
    {
        protected override long GetKeyForItem(StbNodeInfo item)
        {
            return item.MacAddr.GetLong();
        }
    }
}
