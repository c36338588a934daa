/*
 * Keyed list of ContentsFile records, looked up by their Id.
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
