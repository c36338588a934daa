/*
 * Holds the enabled flags for a wizard's Back, Next, Cancel and Finish buttons. It wraps them in
 * event argument types so that a page can report its button states, or ask to move to another page
 * by name.
 */
using System;

namespace media_transporter2.GUI
{
    /// <summary>
    /// 表示ボタンの有効状態の情報を保持するクラス
    /// </summary>
    public class WizardButtonStates
    {
        /// <summary>
        /// 前のページに戻る ボタンの状態(有効:true, 無効:false)
        /// </summary>
        public bool BackButton;

        /// <summary>
        /// 次のページに進む ボタンの状態(有効:true, 無効:false)
        /// </summary>
        public bool NextButton;

        /// <summary>
        /// キャンセル ボタンの状態(有効:true, 無効:false)
        /// </summary>
        public bool CancelButton;

        /// <summary>
        /// 完了 ボタンの状態(有効:true, 無効:false)
        /// </summary>
        public bool FinishButton;

        /// <summary>
        /// The parameterless constructor disables all four buttons.
        /// </summary>
        public WizardButtonStates()
        {
            BackButton = false;
            NextButton = false;
            CancelButton = false;
            FinishButton = false;
        }

        public WizardButtonStates(bool backBtn, bool nextBtn, bool cancelBtn, bool finishBtn)
        {
            BackButton = backBtn;
            NextButton = nextBtn;
            CancelButton = cancelBtn;
            FinishButton = finishBtn;
        }
    }

    /// <summary>
    /// ボタンの状態をメインウィンドウに伝えるためのイベントの引数
    /// </summary>
    public class UpdateButtonStateEventArgs : EventArgs
    {
        public WizardButtonStates States;

        /// <summary>
        /// Starts with a new state object in which every button is disabled.
        /// </summary>
        public UpdateButtonStateEventArgs()
        {
            States = new WizardButtonStates();
        }

        /// <summary>
        /// Stores the reference itself, so the receiver sees the same object the sender holds, and
        /// later changes by the sender show through.
        /// </summary>
        public UpdateButtonStateEventArgs(WizardButtonStates states)
        {
            States = states;
        }
    }

    public class MovePageRequestEventArgs : EventArgs
    {
        /// <summary>
        /// Name of the page the sender asks the wizard to move to.
        /// </summary>
        public String PageName;

        public MovePageRequestEventArgs(String pageName)
        {
            PageName = pageName;
        }
    }
}
