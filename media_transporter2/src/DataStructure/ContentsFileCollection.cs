/*
 * A keyed list of ContentsFile records looked up by Id. Adding a second record with an Id already
 * present throws.
 */
using System.Collections.ObjectModel;

namespace media_transporter2.DataStructure
{
    public class ContentsFileCollection : KeyedCollection<int, ContentsFile>
    {
        protected override int GetKeyForItem(ContentsFile item)
        {
            return item.Id;
        }
    }
}
