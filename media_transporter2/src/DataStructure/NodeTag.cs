using System;
using System.Runtime.Serialization;

namespace media_transporter2.DataStructure
{
    //! Tag which can be attached to nodes.
    [DataContract]
    public class NodeTag
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        //! Id of the companion program's device group this tag stands for (0: a tag made here).
        [DataMember]
        public int GroupID { get; set; }

        //! Maximum length of a tag name.
        public static int MaxTagNameLength
        {
            get { return 64; }
        }

        public NodeTag()
        {
            Id = 0;
            Name = string.Empty;
        }

        public override string ToString()
        {
            return string.Format("ID={0:D} Name={1}", Id, Name);
        }

        //! Check the tag name is whether valid name.
        /*!
         * \param tagName New tag name.
         * \return true if the tag name is valid.
         */
        public static bool IsValidTagName(string tagName)
        {
            // Length check runs first, so an empty name is rejected before the character scan; a
            // null name throws here instead of returning false.
            if (tagName.Length == 0 || tagName.Length > MaxTagNameLength)
            {
                return false;
            }

            // Rejects commas, both quote kinds, ASCII space, the full-width space (U+3000) and tab
            // anywhere in the name.
            return tagName.IndexOfAny(new char[] { ',', '\'', '"', ' ', '\u3000', '\t' }) == -1;
        }
    }
}
