/*
 * Keeps two persisted tables, source records and the contents records encoded from them, and
 * numbers both from counters that start at 1 and only grow, so a removed ID is never handed out
 * again. Sources come from file paths or are created as telop, scroll-picture or web-page entries.
 * AttachContents finds or creates a contents record for a source and layer and raises reference
 * counts on both, and DetachContents lowers them again. Those counts decide which sources may be
 * removed, which contents are deleted from disk and which are offered for encoding, while the scan
 * methods sync encode states and lost flags with the files on disk.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

using SourceMedia = media_transporter2.SourceMedia;
using System.Runtime.Serialization;
using System.Drawing;
using media_transporter2.SourceMedia;

namespace media_transporter2.DataStructure
{
	/// <summary>
	/// KnownType lets the data contract serializer write and read back the ScrollPictureSource and
	/// WebPageSource subclasses held in the source table.
	/// </summary>
	[DataContract]
	[KnownType(typeof(ScrollPictureSource))]
	[KnownType(typeof(WebPageSource))]
	public class ContentsFileManager : ManagerBase 
	{
		/// <summary>原稿ファイルテーブル</summary>
		[DataMember]
		protected SourceFileCollection sourceFiles;
		/// <summary>コンテンツファイルテーブル</summary>
		[DataMember]
		protected ContentsFileCollection contentsFiles;

		/// <summary>
		/// 次に採番する原稿ファイルID
		/// </summary>
		[DataMember]
		protected int nextSourceId;
		/// <summary>
		/// 次に採番するコンテンツファイルID
		/// </summary>
		[DataMember]
		protected int nextContentsId;

		public SourceFileCollection SourceFiles { get { return this.sourceFiles; } }
		public ContentsFileCollection ContentsFiles { get { return this.contentsFiles; } }

		public ContentsFileManager()
		{
			// Both counters start at 1, so an ID of 0 or below never names a record.
			nextSourceId = 1;
			nextContentsId = 1;

			sourceFiles = new SourceFileCollection();
			contentsFiles = new ContentsFileCollection();
		}

		/// <summary>
		/// Linear scan by ID that returns null for an unknown ID; GetContentsFile below works the
		/// same way on the contents table.
		/// </summary>
		public SourceFile GetSourceFile(int id)
		{
			return sourceFiles.
				Where(sf => sf.Id == id).
				FirstOrDefault();
		}

		public ContentsFile GetContentsFile(int id)
		{
			return contentsFiles.
				Where(cf => cf.Id == id).
				FirstOrDefault();
		}

		/// <summary>
		/// 原稿ファイルリストに原稿ファイルを追加する
		/// </summary>
		/// <param name="sourceFilename">原稿ファイルのフルパス</param>
		/// <returns>既に同じ原稿ファイルのレコードがあるか、他の理由で失敗したらfalse</returns>
		public bool AddSourceFile(string sourceFilename)
		{
			// スクロール原稿は作れないので除外する
			if (sourceFiles.Where(f => f.Name == sourceFilename && f.GetType() != typeof(ScrollPictureSource)).FirstOrDefault() != null)
				return false;

			// A path already registered as a non-scroll source returned false above; a path used
			// only by scroll sources passes, because those records are skipped in that check.
			SourceFile sf = new SourceFile(
					nextSourceId, 
					sourceFilename,
					MediaTypeHelper.GetContentsType(sourceFilename),
					SourceMediaController.GetFileDuration_Int(sourceFilename));

			sourceFiles.Add(sf);

			// The new record is read back through the indexer with the ID just assigned, before
			// the counter moves on, and handed to OnRecordUpdate.
			int idx = nextSourceId;
			nextSourceId++;

			OnRecordUpdate(true, this.sourceFiles[idx]);

			return true;
		}

		/// <summary>
		/// 指定フォルダのファイルをまとめて原稿ファイルに追加する
		/// </summary>
		/// <param name="sourceFilenameArray">原稿ファイルのフルパス配列</param>
		/// <returns>原稿ファイルに追加したSourceFileの配列</returns>
		public SourceFile[] AddSourceFileBulk(string[] sourceFilenameArray)
		{
			// ファイル名でグループ化してユニークなものだけ残す
			foreach (string file in sourceFilenameArray.Except(sourceFiles.Where(f=> f.Type != ContentsType.ScrollPicture).Select(s=>s.Name)))
			{
				// Except drops paths already registered as non-scroll sources and yields each
				// remaining path once, so a path repeated in the input is added a single time with
				// the next ID.
				SourceFile sf = new SourceFile(
					nextSourceId, 
					file, 
					MediaTypeHelper.GetContentsType(file),
					SourceMediaController.GetFileDuration_Int(file));

				sourceFiles.Add(sf);
				nextSourceId++;
			}
			// One notification covers the whole table and is raised even when no path was new.
			OnRecordUpdate(true, this.sourceFiles);

			// Each input path is joined by name with the non-scroll records, so paths that were
			// already registered are returned too, e.g. input {a, b} with a known returns a's old
			// record and b's new one.
			return sourceFilenameArray.
				Join(sourceFiles, name => name, sf => sf.Name, (name, sf) => new { name, sf }).
				Where(c => c.sf.Type != ContentsType.ScrollPicture).
				Select(c => c.sf).
				ToArray();
		}

		/// <summary>
		/// テロップ原稿作成
		/// </summary>
		/// <param name="title">原稿ファイルのタイトル(テロップ名)</param>
		/// <returns>作成した原稿の管理ID</returns>
		public int CreateTeropSourceEntry(string title)
		{
			// The title is stored as the name with zero duration, and there is no duplicate check,
			// so every call adds a record and uses up an ID.
			SourceFile newsrc = new SourceFile(nextSourceId, title, ContentsType.Telop, 0);
			sourceFiles.Add(newsrc);
			nextSourceId++;

			OnRecordUpdate(true, this.sourceFiles[newsrc.Id]);

			return newsrc.Id;
		}

		/// <summary>
		/// スクロール原稿作成
		/// </summary>
		/// <param name="sourcePictureFile">スクロールさせたい写真原稿ファイルパス</param>
		/// <param name="scrollSpeed">スクロール速度</param>
		/// <param name="backColor">背景色</param>
		/// <returns>作成した原稿管理ID</returns>
		public int CreateScrollPictureSourceEntry(string sourcePictureFile, int scrollSpeed, Color backColor, ScrollDirection direction)
		{
			// The candidate is built only for comparison; it gets an ID and advances the counter
			// only when no scroll source has equal parameters, so repeated requests return the
			// same ID.
			ScrollPictureSource newSPicSrc = new ScrollPictureSource(sourcePictureFile, scrollSpeed, backColor, direction);

			// 既に同じパラメータのスクロール原稿があるか確認
			ScrollPictureSource found = sourceFiles
				.Where(src => src.GetType() == typeof(ScrollPictureSource)).Cast<ScrollPictureSource>()
				.Where(spsrc  => spsrc.EqualScrollParameters(newSPicSrc)).FirstOrDefault();

			// 見つかったらそのレコードのIDを返して終了
			if (found != null)
				return found.Id;

			// 見つからないので新規に追加

			// IDを採番
			newSPicSrc.Id = nextSourceId;
			nextSourceId++;
			// 管理テーブルに追加
			sourceFiles.Add(newSPicSrc);

			OnRecordUpdate(true, this.sourceFiles[newSPicSrc.Id]);

			return newSPicSrc.Id;
		}

		/// <summary>
		/// Web画面原稿作成
		/// </summary>
		/// <param name="url">表示したいページのURL</param>
		/// <param name="refreshSpan">更新時間（分単位）、更新が不要な場合は0</param>
		/// <returns>作成した原稿管理ID</returns>
		public int CreateWepPageSourceEntry(string url, UInt32 refreshSpan)
		{
			// The candidate takes the next ID up front, but the counter advances only if no web
			// source has an equal URL; on a match the old ID is returned and the new refreshSpan
			// is not applied.
			WebPageSource newWebSrc = new WebPageSource(this.nextSourceId, url);
			newWebSrc.Duration = 0;
			newWebSrc.UpdateInterval = refreshSpan;

			WebPageSource found = sourceFiles
				.Where(src => src.GetType() == typeof(WebPageSource)).Cast<WebPageSource>()
				.Where(spsrc => spsrc.EqualUrl(newWebSrc)).FirstOrDefault();

			if (found != null)
				return found.Id;

			sourceFiles.Add(newWebSrc);
			nextSourceId++;

			OnRecordUpdate(true, sourceFiles[newWebSrc.Id]);

			return newWebSrc.Id;
		}

		/// <summary>
		/// 指定IDの原稿ファイルを削除する
		/// </summary>
		/// <param name="id">原稿ファイルの管理ID</param>
		/// <returns>他レコードから参照されている等で削除できなかったらfalse</returns>
		public bool RemoveSourceFile(int id)
		{
			// A source still referenced by contents, whose count AttachContents raised, is
			// refused; the indexer is called with the record ID.
			if (sourceFiles[id].QueryReference() > 0)
			{
				return false;
			}

			sourceFiles.Remove(id);

			OnRecordUpdate(true, null);

			return true;
		}

		/// <summary>
		/// 同じファイル名の原稿を探して返す
		/// </summary>
		/// <param name="filename">原稿ファイル名</param>
		/// <returns>該当がなかったらNULL</returns>
		public SourceFile FindSourceFile(string filename)
		{
			return sourceFiles.
				Where(f => f.Name == filename).
				FirstOrDefault();
		}

		public int FindSourceId(string filename)
		{
			SourceFile sf = this.FindSourceFile(filename);
			if (sf == null)
				return -1;

			return sf.Id;
		}
		/// <summary>
		/// 条件に合うコンテンツを探し、存在すればそのIDを返す
		/// </summary>
		/// <param name="sourceId"></param>
		/// <param name="layer"></param>
		/// <param name="vertical"></param>
		/// <param name="direction"></param>
		/// <returns>該当がなかったら-1</returns>
		public int FindContentsId(int sourceId, ContentsLayer layer, bool vertical, Direction direction)
		{
			// An unknown source ID throws rather than returning -1.
			SourceFile sf = GetSourceFile(sourceId);
			if (sf == null)
				throw new Exception("Invalid Source ID");

			ContentsFile cf;
			// Size, resize mode and screen direction count only when a layer is given and the
			// source has a picture (any type but Audio); otherwise the first contents of the
			// source is reused, e.g. one encoding of an audio file serves every layer.
			if (layer != null && ContentsTypeChecker.HasPicture(sf.Type))
			{
				cf = this.contentsFiles.
					Where(c => c.SourceFileId == sourceId && c.Width == layer.Width && c.Height == layer.Height &&
				 c.ResizeMode == layer.ResizeMode && CheckScreenDirection(c, vertical, direction)).
					FirstOrDefault();
			}
			else
			{
				cf = this.contentsFiles.
					Where(c => c.SourceFileId == sourceId).
					FirstOrDefault();
			}

			if (cf == null)
				return -1;
			else
				return cf.Id;
		}

		/// <summary>
		/// With Direction.None only the Vertical flag must match; any other direction must equal
		/// the record's Direction, and the flag is then ignored.
		/// </summary>
		private bool CheckScreenDirection(ContentsFile cf, bool vertical, Direction direction)
		{
			// direction を指定していない時の処理
			if (direction == Direction.None)
			{
				// vertical の値を比較する
				if (cf.Vertical == vertical)
					return true;
				else
					return false;
			}
			else
			{
				// dirction の値を比較する
				if (cf.Direction == direction)
					return true;
				else
					return false;
			}
		}

		/// <summary>
		/// 実体化(エンコード)する原稿のコンテンツファイルを登録する
		/// </summary>
		/// <param name="sourceId">原稿ファイルの管理IDから</param>
		/// <param name="layer">レイヤ設定から</param>
		/// <returns>コンテンツファイルの管理ID</returns>
		public int AttachContents(int sourceId, ContentsLayer layer, bool vertical, Direction direction)
		{
			// 既に同じサイズの同じ原稿ファイルを利用している実体があるか検索
			int contentsId = FindContentsId(sourceId, layer, vertical, direction);
			// ヒットしなかったら新規に実体化
			if (contentsId == -1)
			{
				// Post-increment gives the record the current counter value, e.g. a counter of 5
				// yields ID 5 and leaves 6.
				ContentsFile newcf = new ContentsFile();
				newcf.Id = nextContentsId++;
				newcf.SourceFileId = sourceId;
				newcf.ScreenDirection = direction;	// 縦表示の回転を設定

				SourceFile sf = GetSourceFile(sourceId);
				if (sf == null)
					throw new Exception("Invalid Source ID");

				// Picture-bearing sources need a layer for their size, so a null layer throws; for
				// audio a null layer is allowed and Width, Height and ResizeMode are left unset.
				if (ContentsTypeChecker.HasPicture(sf.Type))
				{
					if (layer == null)
						throw new ArgumentNullException("layer");

					newcf.Width = layer.Width;
					newcf.Height = layer.Height;
					newcf.ResizeMode = layer.ResizeMode;
				}

				// 登録
				contentsFiles.Add(newcf);
				contentsId = newcf.Id;

				OnRecordUpdate(true, contentsFiles[contentsId]);
			}

			// 新規でもヒットでも利用状態だから参照カウンタを加算
			AddContentsReference(contentsId);
			AddSourceReference(sourceId);

			return contentsId;
		}

		/// <summary>
		/// 指定したコンテンツのリンクを外す
		/// </summary>
		/// <param name="contentsId">コンテンツの管理ID</param>
		public void DetachContents(int contentsId)
		{
			// IDs start at 1, so 0 or less means nothing is attached, e.g. a ContentsMap whose
			// ContentsId still has its initial 0.
			if (contentsId <= 0)
				return;

			// The source is released through the contents record's SourceFileId, undoing both
			// increments made in AttachContents.
			RemoveSourceReference( contentsFiles[contentsId].SourceFileId );
			RemoveContentsReference( contentsId );
		}

		/// <summary>
		/// These helpers index a table by ID and return whatever the record's AddReference or
		/// RemoveReference returns.
		/// </summary>
		protected int AddSourceReference(int id)
		{
			return sourceFiles[id].AddReference();
		}

		protected int RemoveSourceReference(int id)
		{
			return sourceFiles[id].RemoveReference();
		}

		protected int AddContentsReference(int id)
		{
			return contentsFiles[id].AddReference();
		}

		protected int RemoveContentsReference(int id)
		{
			return contentsFiles[id].RemoveReference();
		}

		/// <summary>
		/// コンテンツの状態を変更する
		/// 変更の結果原稿ファイルが行方不明と判明したら原稿ファイルの行方不明フラグを立てる
		/// </summary>
		/// <param name="contentsId"></param>
		/// <param name="newState"></param>
		public bool SetContentsEncodeState(int contentsId, EncodeState newState, uint code)
		{
			// An unknown contents ID returns false and sends no notification.
			ContentsFile cf = GetContentsFile(contentsId);
			if (cf == null)
				return false;

			// The state read back after SetEncodeState decides the lost flag; this method only
			// sets that flag and never clears it.
			cf.SetEncodeState(newState, code);
			SourceFile sf = GetSourceFile(cf.SourceFileId);
			//　状態更新によりファイルが存在しないと判明したら原稿ファイルの行方不明フラグを立てる
			if (cf.State == EncodeState.SourceFileLost && sf != null)
				sf.LostFlag = true;

			// Passes false as the first argument, where the adding methods pass true.
			OnRecordUpdate(false, cf);

			return true;
		}

		/// <summary>
		/// 参照元がいないコンテンツファイルレコードを全て拾って削除する
		/// </summary>
		/// <param name="projectDirectory">再生プロジェクトのディレクトリ</param>
		/// <returns>削除したコンテンツファイルレコードの件数</returns>
		private int RemoveUnreferencedContents(string projectDirectory)
		{
			int removedItemCount = 0;
			// ToArray takes a snapshot of the unreferenced records so they can be removed from
			// contentsFiles inside the loop.
			foreach (ContentsFile cf in contentsFiles.Where(cf => cf.QueryReference() == 0).ToArray())
			{
				try
				{
					int index = 1;
					// Split parts use the base name plus a three-digit number, e.g. clip.ext leads
					// to clip-001.x5c, clip-002.x5c and so on, deleted up to the first missing
					// number.
					string filenameNoExt = Path.GetFileNameWithoutExtension(cf.Filename);
					string fullpath = Path.Combine(projectDirectory, cf.Filename);

					// ディレクトリ内に無いなら削除対象にならない
					if (File.Exists(fullpath))
					{
						File.Delete(fullpath);
					}

					// 分割ファイルを削除し尽すまで繰り返す 
					while (true)
					{
						string numberpostfix = filenameNoExt + "-" + index.ToString("000") + ".x5c";
						fullpath = Path.Combine(projectDirectory, numberpostfix);

						// 見つからなくなったら削除終了
						if (!File.Exists(fullpath))
							break;

						// ファイルを削除してIDをインクリメント
						File.Delete(fullpath);
						index++;
					}
				}
				catch (Exception)
				{
					// If any path or delete step throws, the record stays in the table and the
					// next one is tried.
					continue;
				}

				// Remove is given the record here, where RemoveSourceFile passes an ID.
				contentsFiles.Remove(cf);
				removedItemCount++;
			}
			return removedItemCount;
		}

		private int ClearEncodingState()
		{
			int changed = 0;
			// エンコード中・エラー発生のものに強制的にNoneを設定して再走させる
			contentsFiles.Where(cfe => cfe.State == EncodeState.Encoding || cfe.State == EncodeState.NetworkConnectError || cfe.State == EncodeState.SourceFileLost || cfe.State == EncodeState.WebCaptureFail).AsParallel().ForAll(cfe =>
			{
				if (SetContentsEncodeState(cfe.Id, EncodeState.None, 0))
					changed++;
			});
			return changed;
		}

		private int UpdateTelopSourcePath(string projectDirectory)
		{
			int changed = 0;
			// テロップ原稿は親フォルダへのパス変更を試みる
			sourceFiles.Where(srcFile => srcFile.Type == ContentsType.Telop).AsParallel().ForAll(telopFile =>
			{
				// A telop source whose path no longer exists has its directory replaced with
				// projectDirectory; only a true result from ReplaceSourceDirectory is counted.
				if (!File.Exists(telopFile.Name))
				{
					if (telopFile.ReplaceSourceDirectory(projectDirectory))
						changed++;
				}
			});
			return changed;
		}

		protected int updateEncodedFileState(string projectDirectory, ContentsFile cf)
		{
			int changed = 0;
			//　コンテンツ実体ファイルの有無確認
			if (!File.Exists(Path.Combine(projectDirectory, cf.Filename)))
			{
				// A missing encoded file resets the state to None, but the checks below still run
				// and may set another state.
				SetContentsEncodeState(cf.Id, EncodeState.None, uint.MaxValue);
				changed++;
			}

			SourceFile sf = GetSourceFile(cf.SourceFileId);
			// A source ID with no record marks the contents SourceFileLost, and this case is not
			// counted.
			if (sf == null)
				SetContentsEncodeState(cf.Id, EncodeState.SourceFileLost, uint.MaxValue);
			else if (sf.Type == ContentsType.WebPage)
			{
				// WebPageSource のアップデートをチェックする
				WebPageSource wsrc = sf as WebPageSource;
				if (wsrc != null && wsrc.UpdateInterval > 0)
				{
					// Web pages are recaptured on a timer, e.g. encoded at 10:00 with an interval
					// of 30 they become SourceUpdated from 10:30 on; an interval of 0 never
					// expires.
					DateTime nexttime = cf.EncodeTimestamp.AddMinutes(wsrc.UpdateInterval);
					if (DateTime.Now >= nexttime)
					{
						// 最終エンコード終了時刻から必要な更新間隔分時刻が更新されているならエンコード済みだがソースファイル更新とマーク
						SetContentsEncodeState(cf.Id, EncodeState.SourceUpdated, uint.MaxValue);
						changed++;
					}
				}
			}
			else if (!sf.LostFlag)
			{
				// 原稿ファイルの最終更新時間を調べる前提として既にソースファイル行方不明状態なら更新を確認しない
				DateTime sourceupdate = File.GetLastWriteTime(sf.Name);
				// 原稿ファイルの最終更新時刻よりも早くエンコードが完了していた場合
				if (cf.EncodeTimestamp < sourceupdate)
				{
					// 再エンコード要求
					SetContentsEncodeState(cf.Id, EncodeState.SourceUpdated, uint.MaxValue);

					// A source written after the last encode finished is counted as needing a new
					// encode.
					changed++;
				}
			}
			// ソースファイル行方不明の警告が出てないならメッセージを更新
			else if (cf.State == EncodeState.None)
			{
				// A source already flagged lost skips the timestamp check, and contents still in
				// None get SourceFileLost, uncounted.
				SetContentsEncodeState(cf.Id, EncodeState.SourceFileLost, uint.MaxValue);
			}
			return changed;
		}

		/// <summary>
		/// 　リスト上の全コンテンツファイルをチェックして状態が変わっている物を変更する
		/// </summary>
		/// <returns>状態が変更されたレコードの件数</returns>
		public int UpdateEncodedFilesState(string projectDirectory)
		{
			int changed = 0;

			// SourceFileが生存確認
			sourceFiles.Where(sfe => sfe.Type != ContentsType.WebPage).AsParallel().ForAll(sf => 
			{
				// Lost flags are refreshed first because updateEncodedFileState reads them;
				// web-page sources are skipped.
				sf.LostFlag = !File.Exists(sf.Name);
			});

			// エンコード済の場合のみファイルの生存確認と更新確認を実施
			contentsFiles.Where(cfe => cfe.State == EncodeState.Encoded).AsParallel().ForAll(cf =>
			{
				// Only records in the Encoded state are checked, and their changes are added up.
				changed += updateEncodedFileState(projectDirectory, cf);
			});

			return changed;
		}

		/// <summary>
		/// 再生システムのカレントディレクトリにあるコンテンツの状態と実データを照合し
		/// おかしなところを修正する
		/// </summary>
		/// <param name="projectDirectory">再生プロジェクトのディレクトリ</param>
		/// <returns>修正を行った回数</returns>
		public int FullScanContentsFileState(string projectDirectory)
		{
			int changed = 0;
			// Unreferenced contents go first so they are not checked, telop paths are repaired
			// before the existence checks, and stuck or failed states are reset to None, so
			// UpdateEncodedFilesState sees only records still Encoded.
			changed += RemoveUnreferencedContents(projectDirectory);
			changed += UpdateTelopSourcePath(projectDirectory);
			changed += ClearEncodingState();
			changed += UpdateEncodedFilesState(projectDirectory);

			return changed;
		}


		/// <summary>
		/// エンコード要求が発せられているコンテンツファイルのリストを返す
		/// </summary>
		/// <returns>エンコードが必要なコンテンツファイルの配列</returns>
		public ContentsFile[] GetEncodeRequiredFiles()
		{
			// Only referenced records are offered; LostFileCheck runs only when IsEncodeRequired
			// is false and may change the source's lost flag on the way.
			return contentsFiles.
				Where(cf => cf.QueryReference() > 0 
					&& (cf.IsEncodeRequired || LostFileCheck(cf))).
				ToArray();
		}

		/// <summary>
		/// Acts only on SourceFileLost or NetworkConnectError: an existing source file clears the
		/// lost flag and asks for a retry, while a missing one sets the flag and is skipped.
		/// </summary>
		private bool LostFileCheck(ContentsFile cf)
		{
			// エンコードに失敗したコンテンツのうち原稿ファイルがあるものは再エンコード対象にする
			if (cf.State != EncodeState.SourceFileLost && cf.State != EncodeState.NetworkConnectError)
				return false;

			SourceFile sorc = GetSourceFile(cf.SourceFileId);
			// 元ファイルがあればエンコードし直し
			if (File.Exists(sorc.Name))
			{
				// 原本があるならロストしてる状態を見直してエンコードやり直し要求
				sorc.LostFlag = false;
				return true;
			}
			else
			{
				// 原本が無いなら再試行しても結果は同じなので行方不明とする
				sorc.LostFlag = true;
				return false;
			}
		}

		public override string ToString()
		{
			return String.Format("ContentsFileManager SourceFiles={0}, ContentsFiles={1}", sourceFiles.Count, contentsFiles.Count);
		}
	}
}
