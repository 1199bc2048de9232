/*
 * Loads every recording found under the save folder into a master list, then builds a play list
 * from it by filtering on adapter name and an inclusive date range and sorting by adapter name or
 * record time. The play list is shown row for row in the list view and handed to the
 * PlayingManager, so a row index and a manager position mean the same record. User input from the
 * combo box, date pickers and column headers stops playback and rebuilds the play list. List
 * selection is passed to the manager, and the manager reports its own position changes, errors and
 * state changes back through events. Transport buttons act only while PlayingEnable is true.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PCApp.Properties;
using PCApp.Util.Player;

namespace PCApp.Forms
{
	public partial class PlayingForm : Form
	{
		#region フィールド

		/// <summary>
		/// Created in the constructor and released in PlayingForm_FormClosing, after which it is
		/// null.
		/// </summary>
		private PlayingManager m_playingManager;

		/// <summary>
		/// Every record that loaded fully from the save folder; filled once in the constructor and
		/// only read afterwards.
		/// </summary>
		private List<RecordData> m_recordList = new List<RecordData>();

		/// <summary>
		/// Filtered and sorted subset of m_recordList; its order is the order of the list view rows
		/// and of the positions passed to the manager.
		/// </summary>
		private List<RecordData> m_playList = new List<RecordData>();

		private ColumnName m_sortColumn = ColumnName.RecordDateTime;

		/// <summary>
		/// Shared by both sortable columns, so a header click flips it whichever column was clicked
		/// last.
		/// </summary>
		private SortOrder m_sortOrder = SortOrder.Descending;

		private bool m_playingEnable = true;

		#endregion

		#region プロパティ

		public bool PlayingEnable
		{
			get
			{
				return m_playingEnable;
			}
			set
			{
				// Turning playback off stops any clip at once; the button handlers check the
				// field, so later clicks show an error instead.
				m_playingEnable = value;
				if (!m_playingEnable)
				{
					m_playingManager.Stop();
				}
			}
		}

		#endregion プロパティ

		/// <summary>
		/// Reads one RC.dat per subdirectory of the save folder; when that folder is missing, the
		/// form opens with an empty list and an empty adapter combo box.
		/// </summary>
		public PlayingForm(string recordSaveDirectoryName,
			MjpgPlayer.ImageShowEventHandler imageShowEventHandler,
			Form owner)
		{
			InitializeComponent();
			Owner = owner;

			// 再生処理イベント登録
			m_playingManager = new PlayingManager(imageShowEventHandler, this);
			m_playingManager.SelectChangedEvent += new PlayingManager.SelectChanged(SelectChangedEventHandler);
			m_playingManager.ErrorOccurredEvent += new PlayingManager.ErrorOccurred(ErrorOccurredEventHandler);
			m_playingManager.PlayingStateChangedEvent += new PlayingManager.PlayingStateChangedEventHandler(PlayingStateChangedEventHandler);

			// プレイ状況表示用画像の背景色
			Color playingImageBackColor = Color.FromArgb(0, 255, 128);	// 薄緑

			// 録画データリスト作成
			if (Directory.Exists(recordSaveDirectoryName))
			{
				// Appended by string concatenation, so for a subdirectory "D:\Rec\CamA" the file
				// read is "D:\Rec\CamA\RC.dat".
				string recordDataFileSubPath = @"\RC.dat";

				// スーパーディレクトリからアダプタネームのサブディレクトリを走査
				IEnumerable<string> adapterNameDirectoryList = Directory.GetDirectories(recordSaveDirectoryName);

				RecordData recordData;
				foreach (string adapterNameDirectoryName in adapterNameDirectoryList)
				{
					recordData = new RecordData();
					// A record is kept only when Init succeeds and the adapter name and both file
					// paths are set, so later code uses these fields without null checks.
					if (RecordData.Result.Success==recordData.Init(adapterNameDirectoryName+recordDataFileSubPath)
						&& null != recordData.AdapterName
						&& null != recordData.RecordDataFilePath
						&& null != recordData.RecvVideoFilePath)
					{
						m_recordList.Add(recordData);
					}
				}

				// アダプタネームネームコンボボックスを設定
				List<string> adapterNameList = new List<string>();
				// The empty entry stands for all adapters, which Filter treats as no adapter
				// condition; after Sort it stays first because the empty string orders before any
				// other name.
				adapterNameList.Add("");
				foreach (RecordData _recordData in m_recordList)
				{
					if (!adapterNameList.Contains(_recordData.AdapterName))
					{
						adapterNameList.Add(_recordData.AdapterName);
					}
				}
				adapterNameList.Sort();
				foreach (string adapterName in adapterNameList)
				{
					adapterNameComboBox.Items.Add(adapterName);
				}

				// 再生リストを作成
				m_playList = Filter(m_recordList, "", DateTime.Now.Date, DateTime.Now.Date);
				// The first list covers today only, taken from the clock rather than from the
				// pickers; an empty result is not handed to the manager.
				if(0<m_playList.Count)
				{
					Sort(m_playList, m_sortColumn, m_sortOrder);
					m_playingManager.PlayList = m_playList;
				}
				PlayListView_ShowPlayList(m_playList);
				PlayListView_SelectTopItem();
			}
		}

		#region 再生リスト作成

		/// <summary>
		/// 録画データリストから再生リストを作成する
		/// </summary>
		/// <param name="recordList">録画データリスト</param>
		/// <param name="adapterName">アダプタネーム文字列(空文字またはnullの場合は全て)</param>
		/// <param name="beginDate">開始日(範囲に含める)</param>
		/// <param name="endDate">終了日(範囲に含める)</param>
		private static List<RecordData> Filter(
			List<RecordData> recordList, 
			string adapterName, 
			DateTime beginDate,
			DateTime endDate)
		{
			List<RecordData> playList = new List<RecordData>();

			foreach (RecordData recordData in recordList)
			{
				if (null != adapterName && "" != adapterName)
				{
					if (recordData.AdapterName != adapterName)
					{
						continue;
					}
				}
				// Both bounds compare whole dates. With begin and end on the same day D, a record
				// at 23:59 on D passes and one at 00:00 the next day is skipped; a begin later
				// than the end leaves the list empty.
				if (beginDate > recordData.RecordDateTime.Date) 
				{
					continue;
				}
				if (recordData.RecordDateTime.Date > endDate) 
				{
					continue;
				}
				playList.Add(recordData);
			}

			return playList;
		}

		#endregion

		#region 再生リストソート

		/// <summary>再生リストのカラム。</summary>
		private enum ColumnName : int 
		{
			/// <summary>No.</summary>
			Number = 0,
			/// <summary>アダプタ名.</summary>
			AdapterName = 1,
			/// <summary>受信日時。</summary>
			RecordDateTime = 2,
			/// <summary>ファイルパス。</summary>
			FilePath = 3,
		}

		/// <summary>ソート順番</summary>
		private enum SortOrder : int 
		{
			/// <summary>昇順。</summary>
			Ascending = 0,
			/// <summary>降順。</summary>
			Descending = 1,
		}

		/// <summary>
		/// 再生リストソート
		/// </summary>
		/// <param name="recordList"></param>
		/// <param name="columnName"></param>
		/// <param name="sortOrder"></param>
		private static void Sort(
			List<RecordData> recordList, 
			ColumnName columnName, 
			SortOrder sortOrder)
		{
			// A null or empty list is left as it is; the Number and FilePath columns also leave
			// the order unchanged.
			if (null == recordList)
			{
				return;
			}
			else if (0 >= recordList.Count)
			{
				return;
			}

			// List.Sort is not stable, so records with equal keys can change their relative order
			// between sorts.
			switch (columnName)
			{
				case ColumnName.AdapterName:
					switch (sortOrder)
					{
						case SortOrder.Ascending:
							recordList.Sort(Comparison_AdapterName_Ascending);
							break;
						case SortOrder.Descending:
							recordList.Sort(Comparison_AdapterName_Descending);
							break;
					}
					break;
				case ColumnName.RecordDateTime:
					switch (sortOrder)
					{
						case SortOrder.Ascending:
							recordList.Sort(Comparison_RecordDateTime_Ascending);
							break;
						case SortOrder.Descending:
							recordList.Sort(Comparison_RecordDateTime_Descending);
							break;
					}
					break;
				case ColumnName.FilePath:
					break;
			}
		}

		#endregion

		#region 再生リストソート用比較関数

		/// <summary>
		/// アダプタ名昇順比較
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		private static int Comparison_AdapterName_Ascending(RecordData x, RecordData y)
		{
			// string.Compare is culture-sensitive and orders a null name before any text.
			return string.Compare(x.AdapterName, y.AdapterName);
		}

		/// <summary>
		/// アダプタ名降順比較
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		private static int Comparison_AdapterName_Descending(RecordData x, RecordData y)
		{
			return string.Compare(y.AdapterName, x.AdapterName);
		}

		/// <summary>
		/// 受信日時昇順比較
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		private static int Comparison_RecordDateTime_Ascending(RecordData x, RecordData y)
		{
			if (x.RecordDateTime < y.RecordDateTime)
			{
				return -1;
			}
			else if (x.RecordDateTime > y.RecordDateTime)
			{
				return 1;
			}
			else
			{
				return 0;
			}
		}
		
		/// <summary>
		/// 受信日時降順比較
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		private static int Comparison_RecordDateTime_Descending(RecordData x, RecordData y)
		{
			// Mirror of the ascending comparison, so the newest record comes first and equal times
			// return 0.
			if (x.RecordDateTime > y.RecordDateTime)
			{
				return -1;
			}
			else if (x.RecordDateTime < y.RecordDateTime)
			{
				return 1;
			}
			else
			{
				return 0;
			}
		}

		#endregion

		#region 再生リスト表示

		/// <summary>
		/// 再生リスト表示
		/// </summary>
		/// <param name="playList"></param>
		private void PlayListView_ShowPlayList(List<RecordData> playList)
		{
			playListView.Items.Clear();

			if (null!=playList)
			{
				if (0<playList.Count)
				{
					// Numbers start at 1 and follow list order, so row i shows m_playList[i] and
					// its No. is i+1.
					int number = 1;
					foreach (RecordData playData in playList)
					{
						string[] itemArray = {
							number.ToString(),
							playData.AdapterName,
							playData.RecordDateTime.ToString(),
							playData.RecordDataFilePath
						};
						playListView.Items.Add(new ListViewItem(itemArray));
						number++;
					}
				}
			}
		}

		/// <summary>
		/// 再生リストの最上位項目を選択
		/// </summary>
		private void PlayListView_SelectTopItem()
		{
			// 最上位項目を選択状態にする
			if (0 < playListView.Items.Count)
			{
				// Selecting from code raises neither MouseUp nor KeyUp, so this does not pass the
				// row to the manager; only those two handlers do that.
				playListView.Items[0].Selected = true;
			}
		}

		#endregion

		#region イベント

		/// <summary>
		/// Closing the drop-down stops playback and returns focus to the list, so arrow keys move
		/// through rows again.
		/// </summary>
		private void adapterNameComboBox_DropDownClosed(object sender, EventArgs e)
		{
			// 再生停止
			m_playingManager.Stop();
			playListView.Focus();
			return;
		}

		/// <summary>
		/// Both SelectedValueChanged and TextChanged rerun the search, so picking an item can
		/// search twice; each run rebuilds the same list.
		/// </summary>
		private void adapterNameComboBox_SelectedValueChanged(object sender, EventArgs e)
		{
			// 検索
			Search(SearchCaller.adapterNameComboBox);
			adapterNameComboBox.Select();
			return;
		}

		private void adapterNameComboBox_TextChanged(object sender, EventArgs e)
		{
			// 検索
			Search(SearchCaller.adapterNameComboBox);
			adapterNameComboBox.Select();
			return;
		}

		/// <summary>
		/// Set while a ValueChanged handler runs, so when Search moves the other picker, that
		/// picker's ValueChanged returns at once instead of searching again.
		/// </summary>
		private bool m_dateTimePicker_valueChanging = false;
		/// <summary>
		/// CloseUp does not set the guard, so a correction inside Search fires the other picker's
		/// ValueChanged, which runs one more search on the now matching dates.
		/// </summary>
		private void beginDateTimePicker_CloseUp(object sender, EventArgs e)
		{
			// 検索
			Search(SearchCaller.beginDateTimePicker);
			return;
		}

		private void beginDateTimePicker_ValueChanged(object sender, EventArgs e)
		{
			if (m_dateTimePicker_valueChanging) return;
			m_dateTimePicker_valueChanging = true;
			// 検索
			Search(SearchCaller.beginDateTimePicker);
			beginDateTimePicker.Select();
			m_dateTimePicker_valueChanging = false;
			return;
		}

		private void endDateTimePicker_CloseUp(object sender, EventArgs e)
		{
			// 検索
			Search(SearchCaller.endDateTimePicker);
			return;
		}

		private void endDateTimePicker_ValueChanged(object sender, EventArgs e)
		{
			if (m_dateTimePicker_valueChanging) return;
			m_dateTimePicker_valueChanging = true;
			// 検索
			Search(SearchCaller.endDateTimePicker);
			endDateTimePicker.Select();
			m_dateTimePicker_valueChanging = false;
			return;
		}

		/// <summary>検索呼び出し元。</summary>
		private enum SearchCaller : int 
		{
			/// <summary>アダプタネームComboBox。</summary>
			adapterNameComboBox = 0,
			/// <summary>開始日時Picker。/// </summary>
			beginDateTimePicker = 1,
			/// <summary>終了日時Picker。</summary>
			endDateTimePicker = 2
		}

		/// <summary>
		/// Every search stops playback first, so the manager is not playing while its list is
		/// replaced.
		/// </summary>
		private void Search(SearchCaller searchCaller)
		{
			// 再生停止
			m_playingManager.Stop();

			// 開始日と終了日を矛盾がないように
			if(endDateTimePicker.Value<beginDateTimePicker.Value)
			{
				// The picker that just changed wins: moving begin to day 10 while end is day 8
				// pushes end to day 10, and the reverse pulls begin back; a call from the combo
				// box changes neither picker.
				if(searchCaller == SearchCaller.beginDateTimePicker)
				{
					endDateTimePicker.Value=beginDateTimePicker.Value;
				}
				else if(searchCaller == SearchCaller.endDateTimePicker)
				{
					beginDateTimePicker.Value=endDateTimePicker.Value;
				}
			}

			// Only the date parts reach Filter, so the time of day left in the pickers does not
			// narrow the range.
			m_playList = Filter(m_recordList, adapterNameComboBox.Text, beginDateTimePicker.Value.Date, endDateTimePicker.Value.Date);
			Sort(m_playList, m_sortColumn, m_sortOrder);
			m_playingManager.PlayList = m_playList;

			PlayListView_ShowPlayList(m_playList);
			PlayListView_SelectTopItem();
		}

		/// <summary>
		/// Column indexes 1 and 2 equal the AdapterName and RecordDateTime enum values, so the cast
		/// picks the matching comparison; other columns only redraw the list and select its top
		/// row. The column is kept in m_sortColumn, so the next search sorts by it with the
		/// toggled order.
		/// </summary>
		private void playListView_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			// 再生停止
			m_playingManager.Stop();

			// カラム名と数値の対応付け
			// (ダイアログコントロール参照)
			if ((int)ColumnName.AdapterName == e.Column || (int)ColumnName.RecordDateTime == e.Column)
			{
				// ソート順
				if (SortOrder.Ascending == m_sortOrder)
				{
					m_sortOrder = SortOrder.Descending;
				}
				else
				{
					m_sortOrder = SortOrder.Ascending;
				}

				m_sortColumn = (ColumnName)e.Column;
				Sort(m_playList, m_sortColumn, m_sortOrder);
				// Handed to the manager again after reordering, so its positions match the new row
				// order.
				m_playingManager.PlayList = m_playList;
			}

			PlayListView_ShowPlayList(m_playList);
			PlayListView_SelectTopItem();
			return;
		}

		/// <summary>
		/// The row index in the view equals the manager's play-list position, and -1 clears the
		/// position when nothing is selected; MultiSelect is off, so index 0 is the only selection.
		/// </summary>
		private void playListView_MouseUp(object sender, MouseEventArgs e)
		{
			if (0 < playListView.SelectedIndices.Count)
			{
				// 再生位置決定
				m_playingManager.Select(playListView.SelectedIndices[0]);
			}
			else
			{
				// 再生位置クリア
				m_playingManager.Select(-1);
			}
			return;
		}

		/// <summary>
		/// Same as MouseUp, so moves made with the arrow keys also reposition playback.
		/// </summary>
		private void playListView_KeyUp(object sender, KeyEventArgs e)
		{
			if (0 < playListView.SelectedIndices.Count)
			{
				// 再生位置決定
				m_playingManager.Select(playListView.SelectedIndices[0]);
			}
			else
			{
				// 再生位置クリア
				m_playingManager.Select(-1);
			}
			return;
		}

		private void backButton_Click(object sender, EventArgs e)
		{
			// Every transport button follows this pattern: it acts only while PlayingEnable is
			// true and otherwise reports PlayingDisableError over the owner window.
			if (m_playingEnable)
			{
				m_playingManager.Back();
			}
			else
			{
				ErrMsg.ShowErrMessage(Owner, ErrorCode.PlayingDisableError);
			}
			return;
		}

		private void stopButton_Click(object sender, EventArgs e)
		{
			if (m_playingEnable)
			{
				m_playingManager.Stop();
			}
			else
			{
				ErrMsg.ShowErrMessage(Owner, ErrorCode.PlayingDisableError);
			}
			return;
		}

		private void playButton_Click(object sender, EventArgs e)
		{
			if (m_playingEnable)
			{
				m_playingManager.PlayNormal();
			}
			else
			{
				ErrMsg.ShowErrMessage(Owner, ErrorCode.PlayingDisableError);
			}
			return;
		}

		private void pauseButton_Click(object sender, EventArgs e)
		{
			if (m_playingEnable)
			{
				m_playingManager.Pause();
			}
			else
			{
				ErrMsg.ShowErrMessage(Owner, ErrorCode.PlayingDisableError);
			}
			return;
		}

		private void slowButton_Click(object sender, EventArgs e)
		{
			if (m_playingEnable)
			{
				m_playingManager.PlaySlow();
			}
			else
			{
				ErrMsg.ShowErrMessage(Owner, ErrorCode.PlayingDisableError);
			}
			return;
		}

		private void fastButton_Click(object sender, EventArgs e)
		{
			if (m_playingEnable)
			{
				m_playingManager.PlayFast();
			}
			else
			{
				ErrMsg.ShowErrMessage(Owner, ErrorCode.PlayingDisableError);
			}
			return;
		}

		private void nextButton_Click(object sender, EventArgs e)
		{
			if (m_playingEnable)
			{
				m_playingManager.Next();
			}
			else
			{
				ErrMsg.ShowErrMessage(Owner, ErrorCode.PlayingDisableError);
			}
			return;
		}

		private void backButton_DoubleClick(object sender, EventArgs e)
		{
			if (m_playingEnable)
			{
				m_playingManager.DoubleBack();
			}
			else
			{
				ErrMsg.ShowErrMessage(Owner, ErrorCode.PlayingDisableError);
			}
			return;
		}

		#region イベント

		/// <summary>
		/// The buttons hand focus straight back to the list, so keyboard selection keeps working
		/// after a click.
		/// </summary>
		private void stopButton_Enter(object sender, EventArgs e)
		{
			playListView.Focus();
			return;
		}

		private void pauseButton_Enter(object sender, EventArgs e)
		{
			playListView.Focus();
			return;
		}

		private void playButton_Enter(object sender, EventArgs e)
		{
			playListView.Focus();
			return;
		}

		private void slowButton_Enter(object sender, EventArgs e)
		{
			playListView.Focus();
			return;
		}

		private void fastButton_Enter(object sender, EventArgs e)
		{
			playListView.Focus();
			return;
		}

		private void backButton_Enter(object sender, EventArgs e)
		{
			playListView.Focus();
			return;
		}

		private void nextButton_Enter(object sender, EventArgs e)
		{
			playListView.Focus();
			return;
		}

		/// <summary>
		/// Raised by the manager when its position changes; the index is a play-list position and
		/// therefore a row of the list view.
		/// </summary>
		private void SelectChangedEventHandler(int index)
		{
			// Calls from another thread are run again on the UI thread with the same index,
			// because controls may only be touched there.
			if (InvokeRequired)
			{
				object[] objs = { index };
				Invoke(new SelectChangedEventHandlerInvoker(SelectChangedEventHandler), objs);
				return;
			}

			// Focus, selection and scrolling are all set, so the playing row is highlighted and
			// visible.
			playListView.Items[index].Focused = true;
			playListView.Items[index].Selected = true;
			playListView.EnsureVisible(index);
			return;
		}

		private void ErrorOccurredEventHandler(PlayingManager.Error error)
		{
			switch (error)
			{
				// An invalid index is ignored without a message; only a missing video file is
				// reported.
				case PlayingManager.Error.InvalidIndex:
					break;
				case PlayingManager.Error.MjpgFileNotFound:
					ErrMsg.ShowErrMessage(Owner, ErrorCode.RecordDataNotFoundError);
					break;
			}
			return;
		}

		private void PlayingStateChangedEventHandler(PlayingManager.PlayingStateType playingStateType)
		{
			// The back button's double-click, and with it DoubleBack, is available only while a
			// clip is playing, not when it is stopped or paused.
			switch (playingStateType)
			{
				case PlayingManager.PlayingStateType.Stop:
				case PlayingManager.PlayingStateType.Pause:
					backButton.DoubleClickable = false;
					break;
				default:
					backButton.DoubleClickable = true;
					break;
			}
			return;
		}

		private delegate void SelectChangedEventHandlerInvoker(int index);

		#endregion

		#endregion

		private void PlayingForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// 再生位置変更イベント
			if (null != m_playingManager)
			{
				// Removing new delegates works because delegates compare equal by target and
				// method; this runs before Stop so events raised by stopping no longer reach the
				// closing form.
				m_playingManager.SelectChangedEvent -= new PlayingManager.SelectChanged(SelectChangedEventHandler);
				m_playingManager.ErrorOccurredEvent -= new PlayingManager.ErrorOccurred(ErrorOccurredEventHandler);
				m_playingManager.PlayingStateChangedEvent -= new PlayingManager.PlayingStateChangedEventHandler(PlayingStateChangedEventHandler);
				// Stopped before Dispose, then the field is cleared, so a repeated FormClosing
				// skips this block.
				m_playingManager.Stop();
				m_playingManager.Dispose();
				m_playingManager = null;
			}
			return;
		}
	}
}
