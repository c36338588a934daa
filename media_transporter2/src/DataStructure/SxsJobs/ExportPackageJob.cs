/*
 * Scheduler job that makes sure a package's content files are exported and listed before transfer.
 * Under the package's export lock, it exports play files if the package needs it and builds the
 * package's ContainFiles list. When either hash check setting is on, it also fills in each file's
 * hash, either from the project's hash cache or by computing it. The lock is released with the
 * export outcome. The job then reports SUCCESS or PACKAGE_IS_BROKEN, or reports nothing more when
 * a cancel has already been reported.
 */
using System;
using System.IO;
using System.Linq;
using media_transporter2.DataStructure;
using media_transporter2.Converter;
using media_transporter2.Properties;
using MvdsRpc;
using MvdsRpc.Scheduler;
using MvdsRpc.Utilities;

namespace media_transporter2.DataStructure.SxsJobs
{
    public class ExportPackageJob : SxTpJobBase
    {
        private int targetPackageId;

        public ExportPackageJob(int priority, Project project, StbNodeInfo targetNode, int packageId)
            : base(priority, project, targetNode)
        {
            this.targetPackageId = packageId;
        }

        public override string ToString()
        {
            return string.Format("SxsJob #{0} ExportPackageJob", Id);
        }

        public override void JobMain(object state)
        {
            base.JobMain(state);

            // ジョブ開始
            OnJobStartedEventHandler(new SxsStartEventArgs(this));

            // Looks the package up by id at run time; if no package has this id, the job ends with
            // PACKAGE_NOT_FOUND.
            Package p = myProject.PackageMgr.FirstOrDefault(pkg => pkg.Id == targetPackageId);
            if (p == null)
            {
                this.OnJobCompleteEventHandler(
                    new SxsJobEventArgs(SxRpcResultCode.PACKAGE_NOT_FOUND, this)
                    );
                return;
            }

            // 全てのコンテンツを書き出したあとこのフラグを立てる。
            bool isAllContentsExported = false;
            bool isInterrupted = false;

            // write transaction lock
            p.LockExportProcess(-1);
            try
            {
                // A package that needs no export counts as fully exported, so no file list or
                // hashes are rebuilt.
                if (p.IsNeedExport())
                {
                    // exec contents file export
                    isAllContentsExported = PlayFileMgr.CreatePlayFile_Network(myProject, p);

                    if (isAllContentsExported)
                    {
                        CreateFileList(p);

                        // Calc hash if need
                        if (Settings.Default.VerifyContentsFileHashBeforeTransfer
                            || Settings.Default.VerifyContentsFileHashAfterTransfer)
                        {
                            // A cancel during hashing also returns false here, after the
                            // interrupt has already been reported.
                            isAllContentsExported = CalculateLocalFileHashForTransferPackage(p);
                            isInterrupted = !isAllContentsExported;
                        }
                    }
                }
                else
                {
                    isAllContentsExported = true;
                }
            }
            catch (Exception)
            {
                // Any exception from export, listing or hashing is reported as a broken package
                // below.
                isAllContentsExported = false;
            }
            finally
            {
                // Runs on every path after the lock is taken, passing whether the export finished.
                p.UnlockExportProcess(isAllContentsExported);
            }

            if (!isAllContentsExported)
            {
                if (isInterrupted)
                    return;

                // error
                this.OnJobCompleteEventHandler(
                    new SxsJobEventArgs(SxRpcResultCode.PACKAGE_IS_BROKEN, this)
                    );
                return;
            }

            this.OnJobCompleteEventHandler(
                new SxsJobEventArgs(SxRpcResultCode.SUCCESS, this)
                );
            return;
        }

        /// <summary>
        /// Wraps each name that x5cFileController returns for this package in an SxFileInfo.
        /// </summary>
        private SxFileInfo[] CreateX5cFileList(Package package)
        {
            var fileList = new System.Collections.Generic.List<SxFileInfo>();

            foreach (var name in x5cFileController.GetFiles(myProject, package))
            {
                fileList.Add(new SxFileInfo(name));
            }

            return fileList.ToArray();
        }

        /// <summary>
        /// Lists the files found in the package's own folder under the project directory.
        /// </summary>
        private SxFileInfo[] CreateTxtFileList(Package package)
        {
            return SxFileInfo.CreateFromLocalDirectory(Path.Combine(myProject.ProjectDirectory, package.PackageDirectoryName));
        }

        /// <summary>
        /// 要動画転送リストを作る。
        /// </summary>
        /// <param name="package"></param>
        /// <returns></returns>
        private bool CreateFileList(Package package)
        {
            package.ContainFiles = CreateX5cFileList(package).Union(
                                CreateTxtFileList(package)).ToArray();

            return true;
        }

        /// <summary>
        /// Returns false only when a cancel was seen, after reporting TP_INTERRUPT. The cancel is
        /// checked after each file, so the file in progress is finished first.
        /// </summary>
        private bool CalculateLocalFileHashForTransferPackage(Package package)
        {
            // Skips the project directory and the separator after it; for example,
            // D:\Proj\pkg\a.txt with project D:\Proj yields pkg\a.txt, the key used in the hash
            // cache.
            int prefixLength = myProject.ProjectDirectory.Length + 1;

            foreach (var info in package.ContainFiles)
            {
                // Files that are always overwritten need a hash only when the after-transfer check
                // is on.
                if (!Settings.Default.VerifyContentsFileHashAfterTransfer && TransferManager.IsAlwaysOverwriteFileName(info.Name))
                    continue;

                string relativePath = info.Fullpath.Substring(prefixLength);

                FileHashInfo hashRecord = myProject.FileHashManager.GetFileHashInfoFromName(relativePath);
                // A cached hash is reused only if the size matches, it was computed no earlier
                // than the file's timestamp, and it is not expired.
                if (hashRecord != null
                    && hashRecord.Size == info.Size
                    && hashRecord.CalculateTime >= info.Timestamp
                    && !hashRecord.IsExpired
                    )
                {
                    info.Hash = hashRecord.Hash;
                }

                // The hash is still empty when no usable cache entry existed; it is then computed
                // and stored back in the cache, so later exports can reuse it.
                if (string.IsNullOrEmpty(info.Hash))
                {
                    info.CalcHash();
                    myProject.FileHashManager.AddOrUpdate(relativePath, info.Size, info.Hash);
                }

                if (IsCancelPending)
                {
                    this.OnJobCompleteEventHandler(
                        new SxsJobEventArgs(SxRpcResultCode.TP_INTERRUPT, this)
                        );
                    return false;
                }
            }

            return true;
        }
    }
}
