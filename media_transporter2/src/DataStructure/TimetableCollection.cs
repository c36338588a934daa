/*
 * Stores Timetable items indexed by their Id; KeyedCollection rejects a second item with an
 * existing Id.
 */
using System.Collections.ObjectModel;

namespace media_transporter2.DataStructure
{
    public class TimetableCollection : KeyedCollection<int, Timetable>
    {
        protected override int GetKeyForItem(Timetable item)
        {
            return item.Id;
        }
    }
}
