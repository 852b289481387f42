/*
 * Opens and closes the minigame's message windows on one shared MinigameWindow, in pairs of open
 * and close calls. Each Open method first shows the window and its background. It then hands the
 * text and the caller's button callbacks to the MinigameWindow method of the same name, along with
 * its own matching Close method as the close callback. A button press therefore runs the caller's
 * callback, then that Close method, which unregisters the callbacks and hides the window. The
 * isCloseBg flag is set by the overloads that take a bool, and it decides for that one cycle
 * whether the background is hidden too.
 */
using UnityEngine;

namespace MinigameManager
{
    public class MinigameWindowManager : SingletonMonoBehaviourScript<MinigameWindowManager>
    {
        /// <summary>
        /// Supplies the window, background and buttons; every method here dereferences it directly,
        /// so it must be assigned in the scene.
        /// </summary>
        public MinigameWindow minigameWindow;

        /// <summary>
        /// Tells the next CloseWindow whether to hide the background as well. It is reset to true
        /// after every close, so a false value lasts for one window only.
        /// </summary>
        private bool isCloseBg;

        private void Start()
        {
            // Starts true, so windows opened through overloads without a bool hide their
            // background when they close.
            isCloseBg = true;
        }

        /// <summary>
        /// Activates the window and background only when they are inactive, so calling it while a
        /// window is already open leaves both shown.
        /// </summary>
        private void OpenWindow()
        {
            if (!minigameWindow.window.activeSelf)
            {
                minigameWindow.window.SetActive(true);
            }
            if (!minigameWindow.background.activeSelf)
            {
                minigameWindow.background.SetActive(true);
            }
        }

        /// <summary>
        /// OKボタンのみのウィンドウを開く
        /// </summary>
        /// <param name="messageText">表示するテキスト</param>
        /// <param name="callBack">コールバックする関数</param>
        /// <param name="isClose">ウィンドウ閉じときにバックグラウンド含めて消すか</param>
        public void OpenOnlyOKWindow(string messageText, EventDelegate.Callback callBack, bool isClose)
        {
            // The flag must be set before opening, because the close step reads it later; e.g.
            // passing false keeps the background visible after OK is pressed, until a later close
            // runs with the flag true.
            isCloseBg = isClose;
            OpenOnlyOKWindow(messageText, callBack);
        }

        /// <summary>
        /// OKボタンのみのウィンドウを開く
        /// </summary>
        /// <param name="messageText">表示するテキスト</param>
        /// <param name="callBack">コールバックする関数</param>
        public void OpenOnlyOKWindow(string messageText, EventDelegate.Callback callBack, MinigameWindow.LabelType type = MinigameWindow.LabelType.Default)
        {
            // The background and window are shown before the buttons are wired, so the window is
            // visible as soon as this call returns.
            OpenWindow();
            // CloseOnlyOKWindow is passed as the close callback, so pressing OK or the close
            // button ends by unregistering and hiding.
            minigameWindow.OpenOnlyOKWindow(messageText, callBack, new EventDelegate.Callback(CloseOnlyOKWindow), type);
        }

        /// <summary>
        /// OKボタンのみのウィンドウを開く
        /// </summary>
        /// <param name="messageText">表示するテキスト</param>
        /// <param name="callBack">コールバックする関数</param>
        /// <param name="isClose">ウィンドウ閉じときにバックグラウンド含めて消すか</param>
        public void OpenOnlyOKNotCloseWindow(string messageText, EventDelegate.Callback callBack, bool isClose)
        {
            isCloseBg = isClose;
            // The bool overloads only set the flag and forward to the overload without it; the
            // two-argument call here uses the default label.
            OpenOnlyOKNotCloseWindow(messageText, callBack);
        }

        /// <summary>
        /// ボタンを閉じないOKボタンのみのウィンドウを開く
        /// </summary>
        /// <param name="messageText">表示するテキスト</param>
        /// <param name="callBack">コールバックする関数</param>
        public void OpenOnlyOKNotCloseWindow(string messageText, EventDelegate.Callback callBack)
        {
            OpenWindow();
            // Only the center OK button gets callbacks in this kind; the close button stays
            // hidden, so OK is the only way to end the window.
            minigameWindow.OpenOnlyOKNotCloseWindow(messageText, callBack, new EventDelegate.Callback(CloseOnlyOKNotCloseWindow), MinigameWindow.LabelType.Default);
        }

        /// <summary>
        /// YesNoボタンを開く
        /// </summary>
        /// <param name="messageText">表示するテキスト</param>
        /// <param name="yesCallBack">Yesボタンを押した時にコールバックする関数</param>
        /// <param name="noCallBack">Noボタンを押した時にコールバックする関数</param>
        /// <param name="isClose">ウィンドウ閉じときにバックグラウンド含めて消すか</param>
        public void OpenYesWindow(string messageText, EventDelegate.Callback yesCallBack, EventDelegate.Callback noCallBack, bool isClose)
        {
            isCloseBg = isClose;
            OpenYesWindow(messageText, yesCallBack, noCallBack);
        }

        /// <summary>
        /// YesNoボタンを開く
        /// </summary>
        /// <param name="messageText">表示するテキスト</param>
        /// <param name="yesCallBack">Yesボタンを押した時にコールバックする関数</param>
        /// <param name="noCallBack">Noボタンを押した時にコールバックする関数</param>
        public void OpenYesWindow(string messageText, EventDelegate.Callback yesCallBack, EventDelegate.Callback noCallBack)
        {
            OpenWindow();
            // Yes runs yesCallBack, while No and the close button both run noCallBack; each press
            // is followed by CloseYesWindow.
            minigameWindow.OpenYesWindow(messageText, yesCallBack, noCallBack, new EventDelegate.Callback(CloseYesWindow), MinigameWindow.LabelType.Default);
        }

        /// <summary>
        /// ポーズ用ウィンドウ
        /// </summary>
        public void OpenPauseWindow(string messageText, EventDelegate.Callback yesCallBack, EventDelegate.Callback noCallBack)
        {
            OpenWindow();
            // The pause buttons receive the callbacks, and CloseYesWindow is the close callback.
            // In this kind the close button runs yesCallBack rather than noCallBack.
            minigameWindow.OpenPauseWindow(messageText, yesCallBack, noCallBack, new EventDelegate.Callback(CloseYesWindow), MinigameWindow.LabelType.Default);
        }

        /// <summary>
        /// YesNoボタンを開く
        /// </summary>
        /// <param name="messageText">表示するテキスト</param>
        /// <param name="yesCallBack">Yesボタンを押した時にコールバックする関数</param>
        /// <param name="noCallBack">Noボタンを押した時にコールバックする関数</param>
        /// <param name="isClose">ウィンドウ閉じときにバックグラウンド含めて消すか</param>
        public void OpenYesNotCloseWindow(string messageText, EventDelegate.Callback yesCallBack, EventDelegate.Callback noCallBack, bool isClose)
        {
            isCloseBg = isClose;
            OpenYesNotCloseWindow(messageText, yesCallBack, noCallBack);
        }

        /// <summary>
        /// YesNoボタンを開く
        /// </summary>
        /// <param name="messageText">表示するテキスト</param>
        /// <param name="yesCallBack">Yesボタンを押した時にコールバックする関数</param>
        /// <param name="noCallBack">Noボタンを押した時にコールバックする関数</param>
        public void OpenYesNotCloseWindow(string messageText, EventDelegate.Callback yesCallBack, EventDelegate.Callback noCallBack)
        {
            OpenWindow();
            // Same wiring as OpenYesWindow but without the close button, so only Yes or No can end
            // it.
            minigameWindow.OpenYesNotCloseWindow(messageText, yesCallBack, noCallBack, new EventDelegate.Callback(CloseYesNotCloseWindow), MinigameWindow.LabelType.Default);
        }

        /// <summary>
        /// YesNoボタン(Fukubikiバージョン)を開く
        /// </summary>
        /// <param name="messageText">表示するテキスト</param>
        /// <param name="yesCallBack">Yesボタンを押した時にコールバックする関数</param>
        /// <param name="fukubikiCallBack">Fukubikiボタンを押した時にコールバックする関数</param>
        public void OpenFukubikiWindow(string messageText, EventDelegate.Callback yesCallBack, EventDelegate.Callback fukubikiCallBack, bool isClose)
        {
            isCloseBg = isClose;
            OpenFukubikiWindow(messageText, yesCallBack, fukubikiCallBack);
        }

        /// <summary>
        /// YesNoボタン(Fukubikiバージョン)を開く
        /// </summary>
        /// <param name="messageText">表示するテキスト</param>
        /// <param name="yesCallBack">Yesボタンを押した時にコールバックする関数</param>
        /// <param name="fukubikiCallBack">Fukubikiボタンを押した時にコールバックする関数</param>
        public void OpenFukubikiWindow(string messageText, EventDelegate.Callback yesCallBack, EventDelegate.Callback fukubikiCallBack)
        {
            OpenWindow();
            // Pairs the Yes button with the Fukubiki button; no close button is shown.
            minigameWindow.OpenFukubikiWindow(messageText, yesCallBack, fukubikiCallBack, new EventDelegate.Callback(CloseFukubikiWindow), MinigameWindow.LabelType.Default);
        }

        /// <summary>
        /// OCKボタンを開く
        /// </summary>
        /// <param name="messageText">表示するテキスト</param>
        /// <param name="okCallBack">OKボタンを押した時にコールバックする関数</param>
        /// <param name="cancelCallBack">Cancelボタンを押した時にコールバックする関数</param>
        /// <param name="isClose">ウィンドウ閉じときにバックグラウンド含めて消すか</param>
        public void OpenOKWindow(string messageText, EventDelegate.Callback okCallBack, EventDelegate.Callback cancelCallBack, bool isClose)
        {
            isCloseBg = isClose;
            OpenOKWindow(messageText, okCallBack, cancelCallBack);
        }

        /// <summary>
        /// OCKボタンを開く
        /// </summary>
        /// <param name="messageText">表示するテキスト</param>
        /// <param name="okCallBack">OKボタンを押した時にコールバックする関数</param>
        /// <param name="cancelCallBack">Cancelボタンを押した時にコールバックする関数</param>
        public void OpenOKWindow(string messageText, EventDelegate.Callback okCallBack, EventDelegate.Callback cancelCallBack)
        {
            OpenWindow();
            // OK runs okCallBack, while Cancel and the close button both run cancelCallBack; each
            // press is then followed by CloseOKWindow.
            minigameWindow.OpenOKWindow(messageText, okCallBack, cancelCallBack, new EventDelegate.Callback(CloseOKWindow), MinigameWindow.LabelType.Default);
        }

        /// <summary>
        /// OCKボタンを開く
        /// </summary>
        /// <param name="messageText">表示するテキスト</param>
        /// <param name="okCallBack">OKボタンを押した時にコールバックする関数</param>
        /// <param name="cancelCallBack">Cancelボタンを押した時にコールバックする関数</param>
        /// <param name="isClose">ウィンドウ閉じときにバックグラウンド含めて消すか</param>
        public void OpenOKNotCloseWindow(string messageText, EventDelegate.Callback okCallBack, EventDelegate.Callback cancelCallBack, bool isClose)
        {
            isCloseBg = isClose;
            OpenOKNotCloseWindow(messageText, okCallBack, cancelCallBack);
        }

        /// <summary>
        /// OCKボタンを開く
        /// </summary>
        /// <param name="messageText">表示するテキスト</param>
        /// <param name="okCallBack">OKボタンを押した時にコールバックする関数</param>
        /// <param name="cancelCallBack">Cancelボタンを押した時にコールバックする関数</param>
        public void OpenOKNotCloseWindow(string messageText, EventDelegate.Callback okCallBack, EventDelegate.Callback cancelCallBack)
        {
            OpenWindow();
            // No close button is shown in this kind, so only OK or Cancel ends the window.
            minigameWindow.OpenOKNotCloseWindow(messageText, okCallBack, cancelCallBack, new EventDelegate.Callback(CloseOKNotCloseWindow), MinigameWindow.LabelType.Default);
        }

        /// <summary>
        /// Always hides the window, and hides the background only when isCloseBg is set. It then
        /// resets the flag to true, so the next window defaults to hiding its background.
        /// </summary>
        private void CloseWindow()
        {
            minigameWindow.window.SetActive(false);
            if (isCloseBg)
            {
                minigameWindow.background.SetActive(false);
            }
            isCloseBg = true;
        }

        /// <summary>
        /// OKボタンのみのウィンドウを閉じる
        /// </summary>
        public void CloseOnlyOKWindow()
        {
            // Unregisters first, so the next open of these buttons starts without this window's
            // callbacks. MinigameWindow.Init hides buttons but leaves their onClick lists
            // untouched.
            minigameWindow.CloseOnlyOKWindow();
            CloseWindow();
        }

        /// <summary>
        /// ボタンを閉じないOKボタンのみのウィンドウを閉じる
        /// </summary>
        public void CloseOnlyOKNotCloseWindow()
        {
            minigameWindow.CloseOnlyOKNotCloseWindow();
            CloseWindow();
        }

        /// <summary>
        /// YesNoボタンを閉じる ボタンを押した後のウィンドウを閉じる前の処理
        /// </summary>
        public void CloseYesWindow()
        {
            // Can also be called directly to dismiss the window; in that case no caller callback
            // runs, only the removal and hiding.
            minigameWindow.CloseYesWindow();
            CloseWindow();
        }

        /// <summary>
        /// ボタンを閉じないYesNoボタンを閉じる ボタンを押した後のウィンドウを閉じる前の処理
        /// </summary>
        public void CloseYesNotCloseWindow()
        {
            minigameWindow.CloseYesNotCloseWindow();
            // Each Close method pairs with exactly one Open kind; calling a different one leaves
            // this window's delegates on its buttons.
            CloseWindow();
        }

        /// <summary>
        /// ボタンを閉じないYesNoボタン(Fukubikiバージョン)を閉じる ボタンを押した後のウィンドウを閉じる前の処理
        /// </summary>
        public void CloseFukubikiWindow()
        {
            minigameWindow.CloseFukubikiWindow();
            CloseWindow();
        }

        /// <summary>
        /// OKボタンを閉じる ボタンを押した後のウィンドウを閉じる前の処理
        /// </summary>
        public void CloseOKWindow()
        {
            minigameWindow.CloseOKWindow();
            // Removes the OK, Cancel and close-button entries, then hides through the shared
            // CloseWindow.
            CloseWindow();
        }

        /// <summary>
        /// ボタンを閉じないOKボタンを閉じる ボタンを押した後のウィンドウを閉じる前の処理
        /// </summary>
        public void CloseOKNotCloseWindow()
        {
            minigameWindow.CloseOKNotCloseWindow();
            CloseWindow();
        }
    }
}
