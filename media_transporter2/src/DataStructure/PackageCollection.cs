/*
 * Packages keyed by their Id, so lookups and removals index by id.
 */
using System.Collections.ObjectModel;

namespace media_transporter2.DataStructure
{
	public class PackageCollection : KeyedCollection<int, Package>
	{
		protected override int GetKeyForItem(Package item)
		{
			return item.Id;
		}
	}
}
