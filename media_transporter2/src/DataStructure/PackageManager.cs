/*
 * Stores packages keyed by id and keeps two kinds of reference in step. Each package carries its
 * own count, which NodeManager raises while a node has it attached, and each of its schedules
 * holds a reference on a timetable in the TimetableManager. Callers edit a copy from Load and hand
 * it to Save, which adds it when its Id is -1 or otherwise replaces the stored package at the same
 * position. Package StatusChanged events are re-raised as PackageReady and PackageStatusChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace media_transporter2.DataStructure
{
	public class PackageStatusChangedEventArgs : EventArgs
	{
		public int PackageId { get; set; }
		public PackageStatusChangedEventArgs(int packageId)
		{
			PackageId = packageId;
		}
	}

	public class PackageReadyEventArgs : EventArgs
	{
		public int PackageId;
		public PackageReadyEventArgs(int packageId)
		{
			PackageId = packageId;
		}
	}

	[DataContract]
	public class PackageManager : ManagerBase, IEnumerable<Package>
	{
		[DataMember]
		protected PackageCollection Packages; // key=id

		[DataMember]
		protected int NextId;

		public PackageManager()
		{
			NextId = 1;
			Packages = new PackageCollection();
		}

		/// <summary>
		/// Handlers are not part of the serialized data, so each loaded package is subscribed again
		/// here.
		/// </summary>
		[OnDeserialized]
		private void OnDeserialized(StreamingContext context)
		{
			foreach (var pkg in Packages) {
				pkg.StatusChanged += ForwardPackageStatusChangeEvent;
			}
		}

		private void ForwardPackageStatusChangeEvent(object sender, EventArgs e)
		{
			var pkg = sender as Package;
			if (pkg == null)
				return;

			// A Ready status raises PackageReady first; PackageStatusChanged follows for every
			// status change.
			if (pkg.Status == ContentRecordStatus.Ready && PackageReady != null)
				PackageReady(this, new PackageReadyEventArgs(pkg.Id));

			// 自分自身の event も実行される点に注意
			if (PackageStatusChanged != null)
				PackageStatusChanged(this, new PackageStatusChangedEventArgs(pkg.Id));
		}


		public event EventHandler<PackageReadyEventArgs> PackageReady;
		public event EventHandler<PackageStatusChangedEventArgs> PackageStatusChanged;

		#region Enumerator support

		public new IEnumerator<Package> GetEnumerator()
		{
			return Packages.GetEnumerator();
		}

		System.Collections.IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		#endregion

		/// <summary>
		/// Returns the id of the first package with exactly this name, or -1.
		/// </summary>
		public int FindId(string name)
		{
			var pkg = Packages.Where(p => p.Name == name).FirstOrDefault();
			if (pkg == null)
				return -1;
			return pkg.Id;
		}

		/// <summary>
		/// Releases one timetable reference per schedule, so three schedules on the same timetable
		/// release three; returns the schedule count.
		/// </summary>
		protected int RemoveReferenceTarget(int id, TimetableManager ttm)
		{
			int count = 0;
			foreach (var sched in this.Packages[id].Schedules) {
				ttm.RemoveReference(sched.TimetableId);
				count++;
			}
			return count;
		}

		protected int AddReferenceTarget(int id, TimetableManager ttm)
		{
			int count = 0;
			foreach (var sched in this.Packages[id].Schedules) {
				ttm.AddReference(sched.TimetableId);
				count++;
			}
			return count;
		}

		/// <summary>
		/// Stores a copy under the next id rather than newData itself, so the caller's object keeps
		/// Id -1 until Save sets it.
		/// </summary>
		protected int Add(Package newData, TimetableManager ttm)
		{
			// 重複チェック
			if (FindId(newData.Name) != -1)
				return -1;

			int newid = NextId;
			NextId++;

			Package added = newData.CloneWithNewId(newid);
			Packages.Add(added);

			AddReferenceTarget(newid, ttm);

			// event handler 追加
			added.StatusChanged += ForwardPackageStatusChangeEvent;
			return newid;
		}

		/// <summary>
		/// Returns a copy, so edits stay out of the store until they are passed to Save.
		/// </summary>
		public Package Load(int id)
		{
			return this.Packages[id].Clone() as Package;
		}

		public bool Save(Package updatedPkg, TimetableManager ttm)
		{
			int id;
			// for new package
			if (updatedPkg.Id == -1) {
				id = this.Add(updatedPkg, ttm);
				if (id == -1)
					return false;

				updatedPkg.Id = id;

				// 新規追加時にはこれは必須でないが、コード共通化のためこの位置に記述
				this.Packages[id].UpdateRefTimetablesStatus(ttm);

				this.Packages[id].OnModified();

				// add content
				OnRecordUpdate(true, this.Packages[id]);
				return true;
			}

			// for existing package
			id = updatedPkg.Id;

			// Returns false for an unknown id; the index lets the replacement keep the package's
			// position.
			int idx = this.Packages.Contains(id) ? this.Packages.IndexOf(this.Packages[id]) : -1;
			if (idx == -1)
				return false;

			// if changed name, duplication check
			if (this.Packages[id].Name != updatedPkg.Name && FindId(updatedPkg.Name) != -1)
				return false;

			// The old schedules release their timetable references before the swap and the new
			// ones take theirs afterwards, while the node reference count p carries over to the
			// copy.
			RemoveReferenceTarget(id, ttm);

			var p = this.Packages[id].QueryReference();

			Packages.RemoveAt(idx);

			Package newpkg = updatedPkg.Clone() as Package;
			newpkg.StatusChanged += ForwardPackageStatusChangeEvent;

			Packages.Insert(idx, newpkg);

			AddReferenceTarget(id, ttm);
			this.Packages[id].SetReference(p);

			this.Packages[id].UpdateRefTimetablesStatus(ttm);

			this.Packages[id].OnModified();

			OnRecordUpdate(false, this.Packages[id]);
			return true;
		}

		// 「実際に」削除した場合、true
		public bool Remove(int id, TimetableManager ttm)
		{
			int idx;
			var pkg = Packages[id];

			// A package that is still referenced, for example attached to a node, is kept.
			if (pkg.QueryReference() > 0)
				return false;

			idx = Packages.IndexOf(pkg);

			RemoveReferenceTarget(id, ttm);

			Packages.RemoveAt(idx);
			OnRecordUpdate(true, null);
			return true;
		}

		/// <summary>
		/// Fails when any package has the name, this one included.
		/// </summary>
		public bool Rename(int id, string newName)
		{
			// 重複チェック
			if (FindId(newName) != -1)
				return false;

			// A renamed copy replaces the stored package at the same index.
			Package pkg = Packages[id].CloneWithNewName(newName);

			int idx = Packages.IndexOf(Packages[id]);
			Packages.RemoveAt(idx);

			Packages.Insert(idx, pkg);

			Packages[id].OnModified();
			OnRecordUpdate(false, Packages[id]);
			return true;
		}

		public int AddReference(int id)
		{
			return Packages[id].AddReference();
		}

		public int RemoveReference(int id)
		{
			return Packages[id].RemoveReference();
		}

		public Package[] SearchUsingPackages(int timetableId)
		{
			// Packages with at least one schedule on the timetable.
			return Packages.Where(pkg => pkg.Schedules.Where(s => s.TimetableId == timetableId).Any()).ToArray();
		}

		public int[] UpdateRefTimetableStatusByTimetableIds(TimetableManager ttMgr, int[] updatedTimetableIds)
		{
			var updated = new List<int>();

			// Refreshes only the packages that schedule any of the given timetables, and returns
			// the ids for which UpdateRefTimetablesStatus returned true.
			foreach (var pkg in Packages.Where(pkg => pkg.Schedules.Where(s => updatedTimetableIds.Contains(s.TimetableId)).Any())) {
				if (pkg.UpdateRefTimetablesStatus(ttMgr))
					updated.Add(pkg.Id);
			}

			return updated.ToArray();
		}
	}
}
