/*
 * Keyed list of SourceFile records, looked up by their Id.
 */
using System.Collections.ObjectModel;
namespace media_transporter2.DataStructure
{
	public class SourceFileCollection : KeyedCollection<int, SourceFile>
	{
		protected override int GetKeyForItem(SourceFile item)
		{
			return item.Id;
		}
	}
}
