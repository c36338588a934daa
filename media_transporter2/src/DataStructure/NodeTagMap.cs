/*
 * Links one node, identified by its MAC address, to one tag id, and treats two links as equal when
 * both parts match.
 */
using System;
using MvdsRpc;

namespace media_transporter2.DataStructure
{
    //! Relation between a node and a tag.
    public class NodeTagMap : IEquatable<NodeTagMap>
    {
        public MacAddress MacAddress;
        public int TagId;

        public NodeTagMap()
        {
            MacAddress = new MacAddress();
            TagId = 0;
        }

        /// <summary>
        /// Stores the given MAC as is, and the tag id is not checked.
        /// </summary>
        public NodeTagMap(MacAddress macAddr, int tagId)
        {
            MacAddress = macAddr;
            TagId = tagId;
        }

        public override string ToString()
        {
            return string.Format("MAC={0} TagID={1:D}", MacAddress, TagId);
        }

        /// <summary>
        /// Two relations match only when the tag ids are equal and the MAC addresses have equal i64
        /// values.
        /// </summary>
        public bool Equals(NodeTagMap other)
        {
            if (TagId == other.TagId && MacAddress.i64 == other.MacAddress.i64)
            {
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return MacAddress.GetHashCode() ^ TagId.GetHashCode();
        }
    }
}
