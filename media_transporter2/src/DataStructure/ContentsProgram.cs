/*
 * ContentsProgram pairs a screen layout with one playlist per layer and works out a readiness
 * status from the content files that its enabled layers point to. ContentsProgramManager keeps
 * programs in a collection keyed by Id, hands out clones through Load, and takes edits back
 * through Save, which assigns ids to new programs, rejects duplicate names and re-attaches content
 * references through the ContentsFileManager. Attach and detach both skip disabled layers, so Save
 * detaches using the stored program before replacing it and then attaches using the replacement.
 * Status refreshes follow each change and call OnRecordUpdate, and Save suspends record-update
 * events on both managers until it is done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace media_transporter2.DataStructure
{
    [DataContract]
    public class ContentsProgram : RecordBase, ICloneable
    {
        [DataMember( Order = 10 )] public ScreenLayout Layout;
        [DataMember( Order = 11 )] public Playlist[] Playlists;

        /// <summary>
        /// Serialized with the record but changed only by UpdateRefContentsStatus; callers read it
        /// through Status.
        /// </summary>
        [DataMember( Order = 13 )] protected ContentRecordStatus InternalStatus;

        public ContentsProgram ()
        {
            id = -1;
            name = string.Empty;
            Layout = new ScreenLayout();
            // One playlist per layer, matched by index to Layout.Layers; UpdateRefContentsStatus
            // and the reference methods index both arrays with the same i.
            Playlists = new Playlist[ ScreenLayout.NumberOfLayers ];
            for( int i = 0; i < ScreenLayout.NumberOfLayers; i++ ) {
                Playlists[i] = new Playlist();
            }
            // Stays Unknown until the first UpdateRefContentsStatus, which then always reports a
            // change because it never produces Unknown.
            InternalStatus = ContentRecordStatus.Unknown;
        }

        public ContentRecordStatus Status { get { return InternalStatus; } }

        /// <summary>
        /// Walks the enabled layers in order and stops at the first one that decides a non-Ready
        /// status, checking empty playlist, then any errored file, then any file needing or under
        /// encoding; e.g. layer 0 holding an encoding file and layer 1 empty gives WaitTranscode,
        /// since layer 0 breaks first. With no enabled layers the result is Ready. Returns true and
        /// stamps the modified time only when the status changed.
        /// </summary>
        public bool UpdateRefContentsStatus ( ContentsFileManager cfMgr )
        {
            ContentRecordStatus newValue = ContentRecordStatus.Ready;

            for( int i = 0; i < Layout.Layers.Length; i++ ) {
                if( Layout.Layers[i].Enabled == false ) {
                    continue;
                }
                if( Playlists[i].Items.Count == 0 ) {
                    newValue = ContentRecordStatus.NotComplete;
                    break;
                }
                if( Playlists[i].Items.Any( cmap => cfMgr.ContentsFiles[cmap.ContentsId].IsErrorState ) ) {
                    newValue = ContentRecordStatus.HasError;
                    break;
                }
                if( Playlists[i].Items.Any( cmap => cfMgr.ContentsFiles[cmap.ContentsId].IsEncodeRequired ||
                                                    cfMgr.ContentsFiles[cmap.ContentsId].State== EncodeState.Encoding ) ) {
                    newValue = ContentRecordStatus.WaitTranscode;
                    break;
                }
            }

            if( InternalStatus != newValue ) {
                InternalStatus = newValue;
                OnModified();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Covers playlists on every layer, disabled ones included, with repeated ids removed.
        /// </summary>
        public int[] SearchContentsIds ()
        {
            return ( from pls in Playlists
                    from cmap in pls.Items
                    select cmap.ContentsId ).Distinct().ToArray();
        }

        #region ICloneable メンバ

        public object Clone ()
        {
            // Load returns, and Save stores, the result of this call rather than the caller's
            // instance.
            return DataOperator.DeepCopy( this );
        }

        #endregion

        /// <summary>
        /// Writes the field directly, bypassing the write-once Id setter, so an already numbered
        /// program can be copied under a new id.
        /// </summary>
        public ContentsProgram CloneWithNewId ( int newid )
        {
            ContentsProgram ctp = DataOperator.DeepCopy( this );
            ctp.id = newid;
            return ctp;
        }

        /// <summary>
        /// Bypasses the Name setter, which throws once a non-empty name is set.
        /// </summary>
        public ContentsProgram CloneWithNewName ( string newName )
        {
            ContentsProgram ctp = DataOperator.DeepCopy( this );
            ctp.name = newName;
            return ctp;
        }

        public override string ToString ()
        {
            return string.Format( "Program[{0}] {1}", id, name );
        }
    }

    /// <summary>
    /// Manager methods index this by program Id directly, so an id not in the collection makes the
    /// indexer throw KeyNotFoundException.
    /// </summary>
    public class ProgramCollection : System.Collections.ObjectModel.KeyedCollection<int, ContentsProgram>
    {
        protected override int GetKeyForItem ( ContentsProgram item )
        {
            return item.Id;
        }
    }

    [DataContract]
    public class ContentsProgramManager : ManagerBase, IEnumerable<ContentsProgram>
    {
        [DataMember] protected ProgramCollection Programs;

        /// <summary>
        /// Starts at 1 and is only incremented by an Add that passes the name check, so ids freed
        /// by Remove are not handed out again; it is serialized so numbering carries across
        /// reloads.
        /// </summary>
        [DataMember] protected int NextId;

        public ContentsProgramManager ()
        {
            NextId = 1;
            Programs = new ProgramCollection();
        }

        #region インターフェイスの実装
        public IEnumerator<ContentsProgram> GetEnumerator ()
        {
            return Programs.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator ()
        {
            return this.GetEnumerator();
        }
        #endregion

        /// <summary>
        /// Exact string comparison; returns the first match's id, or -1 when no program has the
        /// name.
        /// </summary>
        public int FindId ( string name )
        {
            ContentsProgram scfile = ( from prg in Programs where prg.Name == name select prg ).FirstOrDefault();
            if( scfile == null ) {
                return -1;
            }
            return scfile.Id;
        }

        /// <summary>
        /// Detaches only items on enabled layers, matching what AddReferenceTarget attaches;
        /// returns the number of detach calls.
        /// </summary>
        protected int RemoveReferenceTarget ( int id, ContentsFileManager cfm )
        {
            int num = 0;
            ContentsProgram prg = Programs[id];
            for( int i = 0; i < ScreenLayout.NumberOfLayers; i++ ) {
                Playlist pls = prg.Playlists[i];
                if( ( prg.Layout.Layers[i].Enabled == false ) || ( pls == null ) ) {
                    continue;
                }
                foreach( ContentsMap cmap in pls.Items ) {
                    cfm.DetachContents( cmap.ContentsId );
                    num++;
                }
            }
            return num;
        }

        /// <summary>
        /// Overwrites each item's ContentsId, in the stored program, with the id AttachContents
        /// returns for that source file and the layer's settings; returns the number of attach
        /// calls.
        /// </summary>
        protected int AddReferenceTarget ( int id, ContentsFileManager cfm )
        {
            int num = 0;

            ContentsProgram prg = Programs[id];
            for( int i = 0; i < ScreenLayout.NumberOfLayers; i++ ) {
                if( ( prg.Layout.Layers[i].Enabled == true ) && ( prg.Playlists[i] != null ) ) {
                    foreach( var cmap in prg.Playlists[i].Items ) {
                        cmap.ContentsId = cfm.AttachContents(
                                cmap.SourceFileId,
                                prg.Layout.Layers[i],
                                prg.Layout.IsVerticalScreen,
                                prg.Layout.Direction
                            );
                        num++;
                    }
                }
            }
            return num;
        }

        /// <summary>
        /// Returns -1 without using an id when the name is taken. The stored copy gets the new id
        /// and the attached ContentsIds, so the caller's object keeps Id -1 and its old
        /// ContentsIds.
        /// </summary>
        protected int Add ( ContentsProgram newData, ContentsFileManager cfm )
        {
            if( FindId( newData.Name ) != -1 ) {
                return -1;
            }

            int nid = NextId;
            NextId++;

            ContentsProgram wrkPrg = newData.CloneWithNewId( nid );
            Programs.Add( wrkPrg );
            AddReferenceTarget( nid, cfm );
            return nid;
        }

        public ContentsProgram Load ( int id )
        {
            // An unknown id throws rather than returning null.
            return Programs[id].Clone() as ContentsProgram;
        }

        public bool Save ( ContentsProgram updatedPrg, ContentsFileManager cfm )
        {
            // Both managers are suspended so that the detach, replace and attach steps run with
            // events held; finally resumes them in reverse order on every return path.
            SuspendRecordUpdateEvent( true );
            cfm.SuspendRecordUpdateEvent( true );
            try {
                int id;
                if( updatedPrg.Id == -1 ) {
                    // 新規登録
                    id = Add( updatedPrg, cfm );
                    if( id == -1 ) {
                        return false;
                    }
                    // The Id setter accepts this only because the caller's object still has Id -1
                    // after Add.
                    updatedPrg.Id = id;
                    UpdateRefContentsStatusByProgramId( cfm, id );
                    Programs[id].OnModified();
                    OnRecordUpdate( true, Programs[id] );
                    return true;
                }

                // 更新
                id = updatedPrg.Id;
                // The Contains test makes an unknown id give -1 instead of a throw from the
                // indexer.
                int idx = Programs.Contains( id ) ? Programs.IndexOf( Programs[id] ) : -1;
                if( idx == -1 ) {
                    return false;
                }

                // 番組名が変更されている場合は、他に同名の番組がすでに登録されていないかチェック
                // - 名称のみ変更で番組内容が同一のレコードを更新しようとした場合にも番組名が重複していると誤判定されるのを防ぐために
                //   更新前の番組レコードに番組名にチェックが必要
                if( ( Programs[id].Name != updatedPrg.Name ) && ( FindId( updatedPrg.Name ) != -1 ) ) {
                    return false;
                }

                // 一度、編集前の番組情報からコンテンツ参照を削除
                RemoveReferenceTarget( id, cfm );

                // 更新する番組レコードに、参照カウンタの値を引き継ぐ
                int sref = Programs[id].QueryReference();

                // 番組更新
                Programs.RemoveAt( idx );
                // Reinserting at the same index keeps enumeration order; AddReferenceTarget then
                // rewrites ContentsIds on this stored clone, not on the caller's object.
                Programs.Insert( idx, updatedPrg.Clone() as ContentsProgram );
                AddReferenceTarget( id, cfm );
                // The clone carries whatever counter the caller's copy held, so the count taken
                // before replacement is put back.
                Programs[id].SetReference( sref );

                // 更新された番組が参照するコンテンツファイルの状態を更新
                UpdateRefContentsStatusByProgramId( cfm, id );

                Programs[id].OnModified();
                OnRecordUpdate( false, Programs[id] );
                return true;
            }
            finally {
                cfm.SuspendRecordUpdateEvent( false );
                SuspendRecordUpdateEvent( false );
            }
        }

        /// <summary>
        /// Refuses while the counter is above zero. Detach runs while the record is still in the
        /// collection because RemoveReferenceTarget looks it up by id.
        /// </summary>
        public bool Remove ( int id, ContentsFileManager cfm )
        {
            ContentsProgram prg = Programs[id];
            if( prg.QueryReference() > 0 ) {
                return false;
            }

            int idx = Programs.IndexOf( prg );
            RemoveReferenceTarget( id, cfm );
            Programs.RemoveAt( idx );

            OnRecordUpdate( true, null );
            return true;
        }

        /// <summary>
        /// FindId also matches this program itself, so renaming to the current name returns false.
        /// The content is unchanged, so references and ContentsIds are left as they are and no
        /// events are suspended.
        /// </summary>
        public bool Rename ( int id, string newName )
        {
            if( FindId( newName ) != -1 ) {
                return false;
            }
            // 番組名の変更
            int idx;
            ContentsProgram newPrg = Programs[id].CloneWithNewName( newName );
            idx = Programs.IndexOf( Programs[id] );
            Programs.RemoveAt( idx );
            Programs.Insert( idx, newPrg );

            Programs[id].OnModified();
            OnRecordUpdate( false, Programs[id] );
            return true;
        }

        public int AddReference ( int pid )
        {
            return Programs[pid].AddReference();
        }

        /// <summary>
        /// Throws when the program's counter is already zero.
        /// </summary>
        public int RemoveReference ( int pid )
        {
            return Programs[pid].RemoveReference();
        }

        /// <summary>
        /// Matches items on any layer, disabled ones included, and returns the stored instances
        /// rather than clones.
        /// </summary>
        public ContentsProgram[] SearchUsingPrograms ( int contentsId )
        {
            return ( from prg in Programs
                     where ( from pls in prg.Playlists
                             where ( from cmap in pls.Items where cmap.ContentsId == contentsId select cmap ).Any()
                             select pls ).Any()
                     select prg
                   ).ToArray();
        }

        /// <summary>
        /// Same search as SearchUsingPrograms, matching on SourceFileId instead of ContentsId.
        /// </summary>
        public ContentsProgram[] SearchUsingProgramsBySourceID ( int sourceId )
        {
            return ( from prg in Programs
                     where ( from pls in prg.Playlists
                             where ( from cmap in pls.Items where cmap.SourceFileId == sourceId select cmap ).Any()
                             select pls ).Any()
                     select prg
                   ).ToArray();
        }

        /// <summary>
        /// Stamps the modified time even when the status does not change, but calls OnRecordUpdate
        /// only when it does.
        /// </summary>
        public bool UpdateRefContentsStatusByProgramId ( ContentsFileManager cfMgr, int programId )
        {
            ContentsProgram prg = Programs[programId];
            prg.OnModified();
            bool status = prg.UpdateRefContentsStatus( cfMgr );
            if( status ) {
                OnRecordUpdate( false, prg );
            }
            return status;
        }

        /// <summary>
        /// Returns true whenever some program uses the contents, even if no status changed.
        /// </summary>
        public bool UpdateRefContentsStatusByContentsId ( ContentsFileManager cfMgr, int contentsId )
        {
            ContentsProgram[] prgs = SearchUsingPrograms( contentsId );
            if( prgs.Any() == false ) {
                return false;
            }

            foreach( ContentsProgram prg in prgs ) {
                if( prg.UpdateRefContentsStatus( cfMgr ) ) {
                    OnRecordUpdate( false, prg );
                }
            }
            return true;
        }

        public int[] SearchContentsIdsByProgramId ( int programId )
        {
            return Programs[programId].SearchContentsIds();
        }

        /// <summary>
        /// Ids with no matching file in cfMgr.ContentsFiles are dropped from the result.
        /// </summary>
        public ContentsFile[] SearchContentsByProgramId ( ContentsFileManager cfMgr, int programId )
        {
            int[] ids = SearchContentsIdsByProgramId( programId );
            return ( from cf in cfMgr.ContentsFiles
                     join cid in ids on cf.Id equals cid
                     select cf
                   ).ToArray();
        }

        public ContentsFile[] SearchEncodeRequiredContentsByProgramId ( ContentsFileManager cfMgr, int programId )
        {
            return SearchContentsByProgramId( cfMgr, programId ).Where( cf => cf.IsEncodeRequired ).ToArray();
        }
    }
}
