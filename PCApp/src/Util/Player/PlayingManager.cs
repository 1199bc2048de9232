/*
 * Plays a list of RecordData items one at a time through a state machine with the states Stop,
 * Pause, PlaySlow, PlayNormal and PlayFast. Every public control method becomes a PlayingEvent
 * handed to PlayingAction, and so does the player's end-of-play signal. PlayingAction first moves
 * onto the form's UI thread and then acts according to the current state. At most one RecordPlayer
 * is held at a time: moving to another item deletes it, shifts m_index, and then creates a new one
 * for the newly selected item. State changes, selection moves and errors are reported through the
 * three public events.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace PCApp.Util.Player
{
    public class PlayingManager : IDisposable
    {
        //---------------------------------------------------------------------
        // 定数
        //---------------------------------------------------------------------
        private const int INDEX_INVALID = -1;

        //---------------------------------------------------------------------
        // フィールド
        //---------------------------------------------------------------------
        MjpgPlayer.ImageShowEventHandler m_showImageEventHandler;
        /// <summary>
        /// Used both to marshal PlayingAction onto its UI thread and as an argument to the Init of
        /// each RecordPlayer.
        /// </summary>
        Form m_form;
        /// <summary>
        /// Holds the list given to PlayList as a reference. Items are read by m_index, and the list
        /// is never modified here.
        /// </summary>
        List<RecordData> m_playList;
        /// <summary>
        /// Index of the selected item, or -1 when the list is null or empty. The above and below
        /// helpers move it only within 0..Count-1.
        /// </summary>
        int m_index = INDEX_INVALID;
        /// <summary>
        /// Null whenever no item is loaded. CreateRecordPlayer refuses to replace a live player, so
        /// every change of item deletes it first.
        /// </summary>
        RecordPlayer m_recordPlayer;
        SelectChanged m_selectChanged;
        ErrorOccurred m_errorOccurred;
        /// <summary>
        /// Starts as Stop because Stop is the enum's first value. Write it only through
        /// PlayingState so that changes are reported.
        /// </summary>
        PlayingStateType m_playingState;
        PlayingStateChangedEventHandler m_playingStateChangedEventHandler;

        //---------------------------------------------------------------------
        // コンストラクタ
        //---------------------------------------------------------------------
        public PlayingManager(MjpgPlayer.ImageShowEventHandler imageShowEventHandler, Form form)
        {
            // The handler is passed to every RecordPlayer this manager creates; no playlist is set
            // yet, so m_index stays -1.
            m_showImageEventHandler = imageShowEventHandler;
            m_form = form;
        }

        //---------------------------------------------------------------------
        // プロパティ
        //---------------------------------------------------------------------
        public List<RecordData> PlayList
        {
            set
            {
                // Setting the list resets only the selection: a list of 3 items gives index 0, and
                // a null or empty list gives -1. Neither the state nor a loaded player is touched,
                // and SelectChanged is not raised.
                m_playList = value;

                if (m_playList == null || 0 == m_playList.Count)
                {
                    m_index = INDEX_INVALID;
                }
                else
                {
                    m_index = 0;
                }
            }
        }

        //---------------------------------------------------------------------
        // ユーザインターフェース
        //---------------------------------------------------------------------
        public void Stop()
        {
            // Each control method only posts its event. PlayingAction decides from the current
            // state whether anything happens, and these methods may be called from any thread.
            PlayingAction(PlayingEvent.Stop);
        }

        public void Pause()
        {
            PlayingAction(PlayingEvent.Pause);
        }

        public void PlayNormal()
        {
            PlayingAction(PlayingEvent.PlayNormal);
        }

        public void PlaySlow()
        {
            PlayingAction(PlayingEvent.PlaySlow);
        }

        public void PlayFast()
        {
            PlayingAction(PlayingEvent.PlayFast);
        }

        public void Back()
        {
            PlayingAction(PlayingEvent.Back);
        }

        public void DoubleBack()
        {
            PlayingAction(PlayingEvent.DoubleBack);
        }

        public void Next()
        {
            PlayingAction(PlayingEvent.Next);
        }

        //---------------------------------------------------------------------
        // 事前にPlayListが設定されている必要がある
        //---------------------------------------------------------------------
        public void Select(int index)
        {
            //index 範囲チェック
            if (false == PlayList_CheckValid(m_playList, index))
            {
                // An out-of-range index leaves the state, the player and m_index untouched.
                m_errorOccurred(Error.InvalidIndex); //PlayingManager_Error_InvalidIndexEvent

                return;
            }

            // The Select event stops and deletes any player first, so the new index is applied
            // while stopped. Nothing starts playing, and SelectChanged is not raised for this
            // change.
            PlayingAction(PlayingEvent.Select);
            m_index = index;
        }

        //---------------------------------------------------------------------
        // イベント
        //---------------------------------------------------------------------
        public event SelectChanged SelectChangedEvent
        {
            // Handlers receive the new index, on the UI thread, whenever the above or below
            // helpers move the selection.
            add
            {
                m_selectChanged += value;
            }

            remove
            {
                m_selectChanged -= value;
            }
        }

        public event ErrorOccurred ErrorOccurredEvent
        {
            // When creating a player fails, the state machine first runs Stop and then raises the
            // error, so handlers already see the Stop state.
            add
            {
                m_errorOccurred += value;
            }

            remove
            {
                m_errorOccurred -= value;
            }
        }

        //---------------------------------------------------------------------
        // インターフェース(IDisposable)メンバ
        //---------------------------------------------------------------------
        public void Dispose()
        {
            // Disposes the player without unhooking PlayEnd or calling its Stop, and leaves
            // PlayingState as it was. A second call finds null and does nothing.
            if (null != m_recordPlayer)
            {
                m_recordPlayer.Dispose();
                m_recordPlayer = null;
            }
        }

        //---------------------------------------------------------------------
        // プロパティ
        //---------------------------------------------------------------------
        PlayingStateType PlayingState
        {
            get
            {
                return m_playingState;
            }

            set
            {
                // The old value is kept so the handler runs only on a real change; setting Pause
                // while already in Pause raises nothing.
                PlayingStateType prePlayingState = m_playingState;
                m_playingState = value;
                if (prePlayingState != m_playingState)
                {
                    if (null != m_playingStateChangedEventHandler)
                    {
                        // The new value is stored before the handler runs, so a handler that reads
                        // the state sees it.
                        m_playingStateChangedEventHandler(m_playingState); //PlayingManager_PlayingStateChangedEventHandler
                    }
                }
            }
        }

        //---------------------------------------------------------------------
        // イベント
        //---------------------------------------------------------------------
        public event PlayingStateChangedEventHandler PlayingStateChangedEvent
        {
            add
            {
                m_playingStateChangedEventHandler += value;
            }

            remove
            {
                m_playingStateChangedEventHandler -= value;
            }
        }

        //---------------------------------------------------------------------
        // プライベート メソッド
        //---------------------------------------------------------------------
        void PlayingAction(object obj)
        {
            //---------------------------------------------------
            // 指定 関数への デリゲートを生成する
            // (同一スレッドからの Invokeは出来ない。別スレッドからすること)
            //---------------------------------------------------
            if ((true == m_form.InvokeRequired))
            {
                // Off the UI thread, Invoke blocks until this same method has run on the form's
                // thread with the same boxed event, and then this call returns. As a result, every
                // state change and player call below runs on the UI thread, one event at a time.
                m_form.Invoke(new PlayingActionInvoker(PlayingAction), obj);
                return;
            }

            // とりあえず評価
            PlayingEvent playingEvent = (PlayingEvent)obj;

            // (render thread) [state machine サンプル]
            switch (playingEvent)
            {
                case PlayingEvent.Stop:
                    // Stop acts only from Pause or a play state: the player is deleted and the
                    // state becomes Stop. In Stop the event is ignored.
                    switch (PlayingState)
                    {
                        default:
                            // This return, like the other default returns, ignores the event in
                            // every state the block does not list.
                            return;

                        case PlayingStateType.Pause:
                        case PlayingStateType.PlaySlow:
                        case PlayingStateType.PlayNormal:
                        case PlayingStateType.PlayFast:
                            // The player goes before the state changes, so no player is left while
                            // the state reads Stop.
                            DeleteRecordPlayer();
                            PlayingState = PlayingStateType.Stop;
                            break;
                    }
                    break;

                case PlayingEvent.Pause:
                    // Pause during playback freezes the player. Pause while already paused steps
                    // one frame, or at the end frame moves to the first frame of the next item.
                    switch (PlayingState)
                    {
                        default:
                            return;

                        case PlayingStateType.Pause:
                            // EOFであってもPauseの状態で再度Pauseしたら
                            // １コマ進めることとする。これなら動画編集でも使いやすい

                            if (false == m_recordPlayer.EndOfFramePosition)
                            {
                                // +1
                                ++m_recordPlayer.FramePosition;
                                // Steps only while the player is not at its end frame, then
                                // redraws the new position.
                                m_recordPlayer.ShowFrame(m_recordPlayer.FramePosition);
                            }
                            else
                            {
                                // At the end of the last item, a repeated Pause does nothing.
                                if (false == PlayList_SelectedBottomItem)
                                {
                                    DeleteRecordPlayer();    //cw_Mjpg_Update_Record_Index(+1) 相当
                                    PlayList_SelectBelowItem();

                                    switch (CreateRecordPlayer(PlayList_GetSelectedItem()))
                                    {
                                        case Result.Failure:
                                            // A failed creation leaves m_recordPlayer null. This
                                            // nested Stop therefore finds state Pause, its delete
                                            // call returns Failure harmlessly, and the state
                                            // becomes Stop before the error is raised. The same
                                            // pattern follows every creation below.
                                            PlayingAction(PlayingEvent.Stop);
                                            m_errorOccurred(Error.Undefined); //PlayingManager_Error_UndefinedEvent
                                            break;

                                        case Result.Failure_MjpgFileNotFound:
                                            PlayingAction(PlayingEvent.Stop);
                                            m_errorOccurred(Error.MjpgFileNotFound); //PlayingManager_Error_MjpgFileNotFoundEvent
                                            break;

                                        default:
                                            // The next item is shown from frame 0, and the state
                                            // stays Pause.
                                            m_recordPlayer.FramePosition = 0;
                                            m_recordPlayer.ShowFrame(m_recordPlayer.FramePosition); // showFrame:[0, 0]
                                            break;
                                    }
                                }
                            }
                            break;

                        case PlayingStateType.PlaySlow:
                        case PlayingStateType.PlayNormal:
                        case PlayingStateType.PlayFast:
                            // The player is stopped but kept and its current frame redrawn, so
                            // later Pause steps and Back work from the same position.
                            m_recordPlayer.Stop();
                            m_recordPlayer.ShowFrame(m_recordPlayer.FramePosition);
                            PlayingState = PlayingStateType.Pause;
                            break;
                    }
                    break;

                case PlayingEvent.PlaySlow:
                    // Already in PlaySlow the event does nothing. From Stop, Pause or another
                    // speed it acts only when m_index points into the list.
                    switch (PlayingState)
                    {
                        default:
                            return;

                        case PlayingStateType.PlaySlow:
                            break;

                        // ↓↓↓ pause or 再生停止中 かつ 再生可能なPlayListである

                        case PlayingStateType.Stop:
                        case PlayingStateType.Pause:
                        case PlayingStateType.PlayNormal:
                        case PlayingStateType.PlayFast:
                            if (true == PlayList_CheckValid(m_playList, m_index))
                            {
                                // From Pause or another speed a player already exists, so this
                                // returns Failure_RecordPlayerAlreadyExist, which lands in
                                // default. The existing player keeps its frame position, and only
                                // its speed and the state change. From Stop a new player is made
                                // for the selected item.
                                switch (CreateRecordPlayer(PlayList_GetSelectedItem()))
                                {
                                    case Result.Failure:
                                        PlayingAction(PlayingEvent.Stop);
                                        m_errorOccurred(Error.Undefined); //PlayingManager_Error_UndefinedEvent
                                        break;

                                    case Result.Failure_MjpgFileNotFound:
                                        PlayingAction(PlayingEvent.Stop);
                                        m_errorOccurred(Error.MjpgFileNotFound); //PlayingManager_Error_MjpgFileNotFoundEvent
                                        break;

                                    default:
                                        // EOFかつ最後のファイルなら再生しても意味ないよ
                                        if (true == PlayList_SelectedBottomItem)
                                        {
                                            // On the last item, a player already at its end with
                                            // more than one frame is not restarted, and the state
                                            // is left as it was. A one-frame item fails the
                                            // FrameCount test and starts.
                                            if ((true == m_recordPlayer.EndOfFramePosition) && (1 < m_recordPlayer.FrameCount))
                                            {
                                                break; // do PlayingState nothing
                                            }
                                        }

                                        // なにもなかったら再生中状態へ
                                        m_recordPlayer.Speed = MjpgPlayer.SpeedType.Slow;
                                        // The speed is set before Start on the same player,
                                        // whether it is new or reused.
                                        m_recordPlayer.Start();
                                        // Reached from Stop, Pause or another speed, so the state
                                        // always really changes and the state event fires.
                                        PlayingState = PlayingStateType.PlaySlow;
                                        break;
                                }
                            }
                            break;
                    }
                    break;

                case PlayingEvent.PlayNormal:
                    // Mirrors the PlaySlow block at Normal speed: a repeat while in PlayNormal
                    // does nothing, and a reused player keeps its frame position.
                    switch (PlayingState)
                    {
                        default:
                            return;

                        case PlayingStateType.PlayNormal:
                            break;

                        // ↓↓↓ pause or 再生停止中 かつ 再生可能なPlayListである

                        case PlayingStateType.Stop:
                        case PlayingStateType.Pause:
                        case PlayingStateType.PlaySlow:
                        case PlayingStateType.PlayFast:
                            if (true == PlayList_CheckValid(m_playList, m_index))
                            {
                                switch (CreateRecordPlayer(PlayList_GetSelectedItem()))
                                {
                                    case Result.Failure:
                                        PlayingAction(PlayingEvent.Stop);
                                        m_errorOccurred(Error.Undefined); //PlayingManager_Error_UndefinedEvent
                                        break;

                                    case Result.Failure_MjpgFileNotFound:
                                        PlayingAction(PlayingEvent.Stop);
                                        m_errorOccurred(Error.MjpgFileNotFound); //PlayingManager_Error_MjpgFileNotFoundEvent
                                        break;

                                    default:
                                        // EOFかつ最後のファイルなら再生しても意味ないよ
                                        if (true == PlayList_SelectedBottomItem)
                                        {
                                            if ((true == m_recordPlayer.EndOfFramePosition) && (1 < m_recordPlayer.FrameCount))
                                            {
                                                break; // do PlayingState nothing
                                            }
                                        }

                                        // なにもなかったら再生中状態へ
                                        m_recordPlayer.Speed = MjpgPlayer.SpeedType.Normal;
                                        m_recordPlayer.Start();
                                        // Reached from Stop, Pause or another speed, so
                                        // PlayingStateChangedEvent fires with PlayNormal.
                                        PlayingState = PlayingStateType.PlayNormal;
                                        break;
                                }
                            }
                            break;
                    }
                    break;

                case PlayingEvent.PlayFast:
                    switch (PlayingState)
                    {
                        // This block has no PlayFast case, so a repeat falls here and is ignored.
                        // The outcome matches the empty cases in the other two speed blocks.
                        default:
                            return;

                        // ↓↓↓ pause or 再生停止中 かつ 再生可能なPlayListである

                        case PlayingStateType.Stop:
                        case PlayingStateType.Pause:
                        case PlayingStateType.PlaySlow:
                        case PlayingStateType.PlayNormal:
                            // As in the other speed blocks, an invalid m_index makes the event do
                            // nothing, even from Stop.
                            if (true == PlayList_CheckValid(m_playList, m_index))
                            {
                                switch (CreateRecordPlayer(PlayList_GetSelectedItem()))
                                {
                                    case Result.Failure:
                                        PlayingAction(PlayingEvent.Stop);
                                        m_errorOccurred(Error.Undefined); //PlayingManager_Error_UndefinedEvent
                                        break;

                                    case Result.Failure_MjpgFileNotFound:
                                        PlayingAction(PlayingEvent.Stop);
                                        m_errorOccurred(Error.MjpgFileNotFound); //PlayingManager_Error_MjpgFileNotFoundEvent
                                        break;

                                    default:
                                        // EOFかつ最後のファイルなら再生しても意味ないよ
                                        if (true == PlayList_SelectedBottomItem)
                                        {
                                            if ((true == m_recordPlayer.EndOfFramePosition) && (1 < m_recordPlayer.FrameCount))
                                            {
                                                break; // do PlayingState nothing
                                            }
                                        }

                                        // なにもなかったら再生中状態へ
                                        m_recordPlayer.Speed = MjpgPlayer.SpeedType.Fast;
                                        m_recordPlayer.Start();
                                        // As with the other speeds, a player that was already at
                                        // the end of the last item skips this line and keeps the
                                        // old state.
                                        PlayingState = PlayingStateType.PlayFast;
                                        break;
                                }
                            }
                            break;
                    }
                    break;

                case PlayingEvent.Back:
                    // Back moves to the previous item when stopped. In the other states it
                    // rewinds.
                    switch (PlayingState)
                    {
                        default:
                            return;

                        case PlayingStateType.Stop:
                            // No player exists in Stop, so only the index moves; at the top item
                            // nothing changes.
                            PlayList_SelectAboveItem(); //cw_Mjpg_Update_Record_Index(-1)
                            break;

                        case PlayingStateType.Pause:
                            // Paused at frame 0, Back reloads the previous item at frame 0. Paused
                            // anywhere else, it just rewinds to frame 0.
                            if (m_recordPlayer.FramePosition == 0)
                            {
                                DeleteRecordPlayer(); //cw_Mjpg_Update_Record_Index(-1)
                                // At the top item this returns false, so the same item is deleted,
                                // recreated and shown from frame 0.
                                PlayList_SelectAboveItem();

                                switch (CreateRecordPlayer(PlayList_GetSelectedItem()))
                                {
                                    case Result.Failure:
                                        PlayingAction(PlayingEvent.Stop);
                                        m_errorOccurred(Error.Undefined); //PlayingManager_Error_UndefinedEvent
                                        break;

                                    case Result.Failure_MjpgFileNotFound:
                                        PlayingAction(PlayingEvent.Stop);
                                        m_errorOccurred(Error.MjpgFileNotFound); //PlayingManager_Error_MjpgFileNotFoundEvent
                                        break;

                                    default:
                                        m_recordPlayer.FramePosition = 0;
                                        m_recordPlayer.ShowFrame(m_recordPlayer.FramePosition);
                                        break;
                                }
                            }
                            else
                            {
                                m_recordPlayer.FramePosition = 0;
                                m_recordPlayer.ShowFrame(m_recordPlayer.FramePosition);
                            }
                            break;

                        case PlayingStateType.PlaySlow:
                        case PlayingStateType.PlayNormal:
                        case PlayingStateType.PlayFast:
                            // During playback, Back rewinds the current item without stopping it
                            // or changing the state.
                            m_recordPlayer.FramePosition = 0;
                            m_recordPlayer.ShowFrame(m_recordPlayer.FramePosition);
                            break;
                    }
                    break;

                case PlayingEvent.DoubleBack:
                    // DoubleBack moves to the previous item. When stopped it only moves the index,
                    // when paused it does nothing, and during playback it reloads the previous
                    // item at the same speed.
                    switch (PlayingState)
                    {
                        default:
                            return;

                        case PlayingStateType.Stop:
                            PlayList_SelectAboveItem(); //cw_Mjpg_Update_Record_Index(-1)
                            break;

                        case PlayingStateType.Pause:
                            //何もしない
                            break;

                        case PlayingStateType.PlaySlow:
                            // The state stays PlaySlow, so no state event is raised. At the top
                            // item the selection cannot move, so the current item is reloaded and
                            // started again.
                            DeleteRecordPlayer();
                            PlayList_SelectAboveItem(); //cw_Mjpg_Update_Record_Index(-1)

                            switch (CreateRecordPlayer(PlayList_GetSelectedItem()))
                            {
                                case Result.Failure:
                                    PlayingAction(PlayingEvent.Stop);
                                    m_errorOccurred(Error.Undefined); //PlayingManager_Error_UndefinedEvent
                                    break;

                                case Result.Failure_MjpgFileNotFound:
                                    PlayingAction(PlayingEvent.Stop);
                                    m_errorOccurred(Error.MjpgFileNotFound); //PlayingManager_Error_MjpgFileNotFoundEvent
                                    break;

                                default:
                                    m_recordPlayer.Speed = MjpgPlayer.SpeedType.Slow;
                                    m_recordPlayer.Start();
                                    break;
                            }
                            break;

                        case PlayingStateType.PlayNormal:
                            // Same as the PlaySlow case at Normal speed; the state is not set
                            // again.
                            DeleteRecordPlayer();
                            PlayList_SelectAboveItem(); //cw_Mjpg_Update_Record_Index(-1)

                            switch (CreateRecordPlayer(PlayList_GetSelectedItem()))
                            {
                                case Result.Failure:
                                    PlayingAction(PlayingEvent.Stop);
                                    m_errorOccurred(Error.Undefined); //PlayingManager_Error_UndefinedEvent
                                    break;

                                case Result.Failure_MjpgFileNotFound:
                                    PlayingAction(PlayingEvent.Stop);
                                    m_errorOccurred(Error.MjpgFileNotFound); //PlayingManager_Error_MjpgFileNotFoundEvent
                                    break;

                                default:
                                    m_recordPlayer.Speed = MjpgPlayer.SpeedType.Normal;
                                    m_recordPlayer.Start();
                                    break;
                            }
                            break;

                        case PlayingStateType.PlayFast:
                            // Same as the PlaySlow case at Fast speed; the state is not set again.
                            DeleteRecordPlayer();
                            PlayList_SelectAboveItem(); //cw_Mjpg_Update_Record_Index(-1)

                            switch (CreateRecordPlayer(PlayList_GetSelectedItem()))
                            {
                                case Result.Failure:
                                    PlayingAction(PlayingEvent.Stop);
                                    m_errorOccurred(Error.Undefined); //PlayingManager_Error_UndefinedEvent
                                    break;

                                case Result.Failure_MjpgFileNotFound:
                                    PlayingAction(PlayingEvent.Stop);
                                    m_errorOccurred(Error.MjpgFileNotFound); //PlayingManager_Error_MjpgFileNotFoundEvent
                                    break;

                                default:
                                    m_recordPlayer.Speed = MjpgPlayer.SpeedType.Fast;
                                    m_recordPlayer.Start();
                                    break;
                            }
                            break;
                    }
                    break;

                case PlayingEvent.Next:
                    // Next moves to the following item, and does nothing at the last item in any
                    // state.
                    switch (PlayingState)
                    {
                        default:
                            return;

                        case PlayingStateType.Stop:
                            // With an invalid m_index the bottom test is false, but
                            // SelectBelowItem then returns false, so nothing changes.
                            if (false == PlayList_SelectedBottomItem) // not bottom item?
                            {
                                PlayList_SelectBelowItem(); //cw_Mjpg_Update_Record_Index(+1)
                            }
                            break;

                        // 再生中に・Pause中に・next ボタンを押すと次のファイルを作成する
                        case PlayingStateType.Pause:
                            // The next item is shown paused from frame 0 without being started.
                            if (false == PlayList_SelectedBottomItem)
                            {
                                DeleteRecordPlayer();
                                PlayList_SelectBelowItem(); //cw_Mjpg_Update_Record_Index(+1)

                                switch (CreateRecordPlayer(PlayList_GetSelectedItem()))
                                {
                                    case Result.Failure:
                                        PlayingAction(PlayingEvent.Stop);
                                        m_errorOccurred(Error.Undefined); //PlayingManager_Error_UndefinedEvent
                                        break;

                                    case Result.Failure_MjpgFileNotFound:
                                        PlayingAction(PlayingEvent.Stop);
                                        m_errorOccurred(Error.MjpgFileNotFound); //PlayingManager_Error_MjpgFileNotFoundEvent
                                        break;

                                    default:
                                        m_recordPlayer.FramePosition = 0;
                                        m_recordPlayer.ShowFrame(m_recordPlayer.FramePosition); // showFrame:[0, 0]
                                        break;
                                }
                            }
                            break;

                        case PlayingStateType.PlaySlow:
                            // During playback the next item is loaded and started at the current
                            // speed, and the state value does not change.
                            if (false == PlayList_SelectedBottomItem)
                            {
                                DeleteRecordPlayer();
                                PlayList_SelectBelowItem(); //cw_Mjpg_Update_Record_Index(+1)

                                switch (CreateRecordPlayer(PlayList_GetSelectedItem()))
                                {
                                    case Result.Failure:
                                        PlayingAction(PlayingEvent.Stop);
                                        m_errorOccurred(Error.Undefined); //PlayingManager_Error_UndefinedEvent
                                        break;

                                    case Result.Failure_MjpgFileNotFound:
                                        PlayingAction(PlayingEvent.Stop);
                                        m_errorOccurred(Error.MjpgFileNotFound); //PlayingManager_Error_MjpgFileNotFoundEvent
                                        break;

                                    default:
                                        m_recordPlayer.Speed = MjpgPlayer.SpeedType.Slow;
                                        m_recordPlayer.Start();
                                        break;
                                }
                            }
                            break;

                        case PlayingStateType.PlayNormal:
                            // Same as PlaySlow at Normal speed; at the last item the current
                            // player keeps playing.
                            if (false == PlayList_SelectedBottomItem)
                            {
                                DeleteRecordPlayer();
                                PlayList_SelectBelowItem(); //cw_Mjpg_Update_Record_Index(+1)

                                switch (CreateRecordPlayer(PlayList_GetSelectedItem()))
                                {
                                    case Result.Failure:
                                        PlayingAction(PlayingEvent.Stop);
                                        m_errorOccurred(Error.Undefined); //PlayingManager_Error_UndefinedEvent
                                        break;

                                    case Result.Failure_MjpgFileNotFound:
                                        PlayingAction(PlayingEvent.Stop);
                                        m_errorOccurred(Error.MjpgFileNotFound); //PlayingManager_Error_MjpgFileNotFoundEvent
                                        break;

                                    default:
                                        m_recordPlayer.Speed = MjpgPlayer.SpeedType.Normal;
                                        m_recordPlayer.Start();
                                        break;
                                }
                            }
                            break;

                        case PlayingStateType.PlayFast:
                            // Same as PlaySlow at Fast speed; at the last item the current player
                            // keeps playing.
                            if (false == PlayList_SelectedBottomItem)
                            {
                                DeleteRecordPlayer();
                                PlayList_SelectBelowItem(); //cw_Mjpg_Update_Record_Index(+1)

                                switch (CreateRecordPlayer(PlayList_GetSelectedItem()))
                                {
                                    case Result.Failure:
                                        PlayingAction(PlayingEvent.Stop);
                                        m_errorOccurred(Error.Undefined); //PlayingManager_Error_UndefinedEvent
                                        break;

                                    case Result.Failure_MjpgFileNotFound:
                                        PlayingAction(PlayingEvent.Stop);
                                        m_errorOccurred(Error.MjpgFileNotFound); //PlayingManager_Error_MjpgFileNotFoundEvent
                                        break;

                                    default:
                                        m_recordPlayer.Speed = MjpgPlayer.SpeedType.Fast;
                                        m_recordPlayer.Start();
                                        break;
                                }
                            }
                            break;
                    }
                    break;

                case PlayingEvent.PlayEnd:
                    // PlayEnd comes from the player through PlayEndEventHandler and is handled
                    // only in the play states; in Stop or Pause it is ignored.
                    switch (PlayingState)
                    {
                        default:
                            return;

                        case PlayingStateType.PlaySlow:
                            // Before the last item, playback goes on into the next item at the
                            // same speed, so the list plays through item by item.
                            if (false == PlayList_SelectedBottomItem)
                            {
                                DeleteRecordPlayer();
                                PlayList_SelectBelowItem();

                                switch (CreateRecordPlayer(PlayList_GetSelectedItem()))
                                {
                                    case Result.Failure:
                                        PlayingAction(PlayingEvent.Stop);
                                        m_errorOccurred(Error.Undefined); //PlayingManager_Error_UndefinedEvent
                                        break;

                                    case Result.Failure_MjpgFileNotFound:
                                        PlayingAction(PlayingEvent.Stop);
                                        m_errorOccurred(Error.MjpgFileNotFound); //PlayingManager_Error_MjpgFileNotFoundEvent
                                        break;

                                    default:
                                        m_recordPlayer.Speed = MjpgPlayer.SpeedType.Slow;
                                        m_recordPlayer.Start();
                                        break;
                                }
                            }
                            else
                            {
                                // At the last item the state becomes Pause while the finished
                                // player is kept, so Back and Pause can still act on it.
                                PlayingState = PlayingStateType.Pause;
                            }
                            break;

                        case PlayingStateType.PlayNormal:
                            if (false == PlayList_SelectedBottomItem)
                            {
                                DeleteRecordPlayer();
                                PlayList_SelectBelowItem();

                                switch (CreateRecordPlayer(PlayList_GetSelectedItem()))
                                {
                                    case Result.Failure:
                                        PlayingAction(PlayingEvent.Stop);
                                        m_errorOccurred(Error.Undefined); //PlayingManager_Error_UndefinedEvent
                                        break;

                                    case Result.Failure_MjpgFileNotFound:
                                        PlayingAction(PlayingEvent.Stop);
                                        m_errorOccurred(Error.MjpgFileNotFound); //PlayingManager_Error_MjpgFileNotFoundEvent
                                        break;

                                    default:
                                        m_recordPlayer.Speed = MjpgPlayer.SpeedType.Normal;
                                        m_recordPlayer.Start();
                                        break;
                                }
                            }
                            else
                            {
                                // At Normal speed, the end of the last item also leaves a paused,
                                // still-loaded player.
                                PlayingState = PlayingStateType.Pause;
                            }
                            break;

                        case PlayingStateType.PlayFast:
                            if (false == PlayList_SelectedBottomItem)
                            {
                                DeleteRecordPlayer();
                                PlayList_SelectBelowItem();

                                switch (CreateRecordPlayer(PlayList_GetSelectedItem()))
                                {
                                    case Result.Failure:
                                        PlayingAction(PlayingEvent.Stop);
                                        m_errorOccurred(Error.Undefined); //PlayingManager_Error_UndefinedEvent
                                        break;

                                    case Result.Failure_MjpgFileNotFound:
                                        PlayingAction(PlayingEvent.Stop);
                                        m_errorOccurred(Error.MjpgFileNotFound); //PlayingManager_Error_MjpgFileNotFoundEvent
                                        break;

                                    default:
                                        m_recordPlayer.Speed = MjpgPlayer.SpeedType.Fast;
                                        m_recordPlayer.Start();
                                        break;
                                }
                            }
                            else
                            {
                                // At Fast speed, the end of the last item also leaves a paused,
                                // still-loaded player.
                                PlayingState = PlayingStateType.Pause;
                            }
                            break;
                    }
                    break;

                case PlayingEvent.Select:
                    // From Pause or a play state, Select deletes the player and stops. When
                    // already in Stop nothing happens here, and Select then changes m_index.
                    switch (PlayingState)
                    {
                        // fall through
                        case PlayingStateType.Pause:
                        case PlayingStateType.PlaySlow:
                        case PlayingStateType.PlayNormal:
                        case PlayingStateType.PlayFast:
                            DeleteRecordPlayer();
                            PlayingState = PlayingStateType.Stop;
                            break;

                        default:
                            return;
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns Failure_RecordPlayerAlreadyExist without touching a live player. Otherwise it
        /// builds a player, passes it the image handler, form and item, and subscribes to its
        /// PlayEnd only on success.
        /// </summary>
        Result CreateRecordPlayer(RecordData recordData)
        {
            if (null != m_recordPlayer)
            {
                // No caller's switch names this value, so callers take their default branch and
                // reuse the existing player.
                return Result.Failure_RecordPlayerAlreadyExist; //PlayingManager_Result_Failure_RecordPlayerAlreadyExist
            }

            m_recordPlayer = new RecordPlayer();
            // recordData is null when no valid item is selected, and the result of Init alone
            // decides the outcome.
            switch (m_recordPlayer.Init(m_showImageEventHandler, m_form, recordData))
            {
                case RecordPlayer.Result.Failure_MjpgFileNotFound: //RecordPlayer_Result_Failure_MjpgFileNotFoundEvent
                    // A failed player is disposed and the field nulled, so no partly initialised
                    // player is held and the next create can run.
                    m_recordPlayer.Dispose();
                    m_recordPlayer = null;
                    return Result.Failure_MjpgFileNotFound; //PlayingManager_Result_Failure_MjpgFileNotFoundEvent

                // Every other non-success result from Init maps to the generic Failure.
                default:
                    m_recordPlayer.Dispose();
                    m_recordPlayer = null;
                    return Result.Failure; //PlayingManager_Result_FailureEvent

                case RecordPlayer.Result.Success:
                    m_recordPlayer.PlayEnd += PlayEndEventHandler; //PlayingManager_ImageShow_PlayPlayEndEventHandler
                    return Result.Success; //PlayingManager_Result_SuccessEvent
            }
        }

        /// <summary>
        /// Returns Failure when nothing is loaded, which every caller ignores, so deleting twice is
        /// harmless.
        /// </summary>
        Result DeleteRecordPlayer()
        {
            if (null == m_recordPlayer)
            {
                return Result.Failure; //PlayingManager_Result_FailureEvent
            }

            // PlayEnd is unhooked first, so a player being torn down no longer reaches this
            // manager. The player is then stopped, disposed and dropped.
            m_recordPlayer.PlayEnd -= PlayEndEventHandler;
            m_recordPlayer.Stop();
            m_recordPlayer.Dispose();
            m_recordPlayer = null;

            return Result.Success; //PlayingManager_Result_SuccessEvent
        }

        //---------------------------------------------------------------------
        // プライベート メソッド
        //---------------------------------------------------------------------
        void PlayEndEventHandler()
        {
            // The player's callback returns without waiting. PlayingAction matches
            // ParameterizedThreadStart, and because the new thread is never the UI thread, it
            // marshals the boxed PlayEnd through Invoke.
            new Thread(PlayingAction).Start(PlayingEvent.PlayEnd);
        }

        static bool PlayList_CheckValid(List<RecordData> playList, int index)
        {
            // Valid means a non-null list and 0 <= index < Count. With 3 items, indexes 0 to 2
            // pass and -1 or 3 fail.
            if ((null != playList) && (-1 < index) && (index < playList.Count))
            {
                return true;
            }
            return false;
        }

        bool PlayList_SelectedTopItem
        {
            get
            {
                // False when no valid item is selected, as well as when a later item is selected.
                if ((true == PlayList_CheckValid(m_playList, m_index)) && (0 == m_index))
                {
                    return true;
                }
                return false;
            }
        }

        bool PlayList_SelectedBottomItem
        {
            get
            {
                // With 3 items only index 2 is the bottom. An invalid index reads as not bottom.
                if ((true == PlayList_CheckValid(m_playList, m_index)) && (((m_playList.Count) - 1) == m_index))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Moves the selection up by one and raises SelectChanged with the new index. Returns false
        /// without raising when the selection is invalid or already at 0.
        /// </summary>
        bool PlayList_SelectAboveItem()
        {
            if (false == PlayList_CheckValid(m_playList, m_index))
            {
                return false;
            }

            if (true == PlayList_SelectedTopItem)
            {
                return false;
            }

            --m_index;

            //PlayingManager_SelectChanged Event
            m_selectChanged(m_index);

            return true;
        }

        /// <summary>
        /// Moves the selection down by one, for example from 1 to 2 of 3 items, and raises
        /// SelectChanged. Returns false at the last item or when there is no valid selection.
        /// </summary>
        bool PlayList_SelectBelowItem()
        {
            if (false == PlayList_CheckValid(m_playList, m_index))
            {
                return false;
            }

            if (true == PlayList_SelectedBottomItem)
            {
                return false;
            }

            ++m_index;

            //PlayingManager_SelectChanged Event
            m_selectChanged(m_index);

            return true;
        }

        RecordData PlayList_GetSelectedItem()
        {
            if (false == PlayList_CheckValid(m_playList, m_index))
            {
                // Null means no valid item; callers pass it straight to CreateRecordPlayer.
                return null;
            }

            return m_playList[m_index];
        }

        //---------------------------------------------------------------------
        // 列挙型
        //---------------------------------------------------------------------
        public enum Error
        {
            /// <summary>
            /// Undefined covers any player creation failure other than a missing file; InvalidIndex
            /// comes only from Select.
            /// </summary>
            Undefined,
            InvalidIndex,
            MjpgFileNotFound
        }

        public delegate void ErrorOccurred(Error error);

        //---------------------------------------------------------------------
        // デリゲート型
        //---------------------------------------------------------------------
        delegate void PlayingActionInvoker(object obj);

        /// <summary>
        /// The eight control events, plus PlayEnd, posted for the player's end signal, and Select,
        /// posted by Select(int).
        /// </summary>
        private enum PlayingEvent
        {
            Stop,
            Pause,
            PlaySlow,
            PlayNormal,
            PlayFast,
            Back,
            DoubleBack,
            Next,
            PlayEnd,
            Select
        }

        public delegate void PlayingStateChangedEventHandler(PlayingStateType playingStateType);

        /// <summary>
        /// Stop is the first value, so it is the state a new manager starts in.
        /// </summary>
        public enum PlayingStateType
        {
            Stop,
            Pause,
            PlaySlow,
            PlayNormal,
            PlayFast
        }

        /// <summary>
        /// Outcome of creating or deleting a player. Callers match only the two failure values of
        /// creation, and delete results are never read.
        /// </summary>
        enum Result
        {
            Success,
            Failure,
            Failure_RecordPlayerAlreadyExist,
            Failure_MjpgFileNotFound
        }

        public delegate void SelectChanged(int index);
    }
}
