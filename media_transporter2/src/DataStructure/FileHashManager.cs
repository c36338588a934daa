/*
 * A serializable store of file hashes built on ManagerBase, so every add or update raises
 * RecordUpdateEvent. After a project loads, AfterProjectLoad recreates the collection if
 * deserialization left it null and drops expired entries. AddOrUpdate updates an existing entry in
 * place or adds a new one, and reports a changed record count only for an add.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace media_transporter2.DataStructure
{
    [DataContract]
    public class FileHashManager : ManagerBase
    {
        [DataMember]
        protected FileHashCollection files;

        public FileHashManager()
        {
            files = new FileHashCollection();
        }

        public override void AfterProjectLoad(Project project)
        {
            if (files == null)
            {
                files = new FileHashCollection();
            }
            else
            {
                // The query is lazy. ToList below collects the names before anything is removed,
                // so the collection is not changed while it is being enumerated.
                var expiredItems = files.Where(f => f.IsExpired).Select(f => f.Name);
                if (expiredItems != null && expiredItems.Count() > 0)
                {
                    foreach (var item in expiredItems.ToList())
                    {
                        files.Remove(item);
                    }
                }
            }

            base.AfterProjectLoad(project);
        }

        /// <summary>
        /// ファイル名からFileHashInfoを返す
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public FileHashInfo GetFileHashInfoFromName(string filename)
        {
            // A linear scan by name rather than the collection's key lookup. Returns null when the
            // name is absent.
            return files.FirstOrDefault(f => f.Name == filename);
        }

        /// <summary>
        /// FileHashInfoを登録または更新する
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="fileSize"></param>
        /// <param name="hash"></param>
        public void AddOrUpdate(string filename, long fileSize, string hash)
        {
            var fileHashInfo = GetFileHashInfoFromName(filename);
            if (fileHashInfo != null)
            {
                fileHashInfo.Update(fileSize, hash);
                OnRecordUpdate(false, fileHashInfo);
            }
            else
            {
                fileHashInfo = new FileHashInfo(filename, fileSize, hash);
                try
                {
                    // Another thread can add the same name between the lookup above and this Add.
                    // The collection then throws ArgumentException, and this call returns without
                    // raising an event, leaving the other thread's entry in place.
                    files.Add(fileHashInfo);
                }
                catch (ArgumentException)
                {
                    // 排他処理の関係上、他スレッドで既に登録されていた場合に飛んできます。
                    return;
                }
                catch (Exception ex)
                {
                    throw ex;
                }

                OnRecordUpdate(true, fileHashInfo);
            }
        }
    }
}
