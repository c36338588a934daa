/*
 * A thread-synchronized keyed list of FileHashInfo entries looked up by file Name. Adding a name
 * that is already present throws ArgumentException.
 */
using System.Collections.Generic;

namespace media_transporter2.DataStructure
{
    public class FileHashCollection : SynchronizedKeyedCollection<string, FileHashInfo>
    {
        protected override string GetKeyForItem(FileHashInfo item)
        {
            return item.Name;
        }
    }
}
