/*
 * Holds the widgets of one message window and wires its buttons for each window kind. Every Open
 * method first runs Init, which empties every label and hides every button. It then shows the
 * buttons for its kind, writes the text into the label chosen by LabelType, and adds the caller's
 * callback followed by the close callback to each shown button's onClick list. The callbacks are
 * also kept in the set* fields, so the matching Close method can remove the same delegates later.
 * The window and background are shown and hidden by the caller, and Close methods here only
 * unregister.
 */
using UnityEngine;

public class MinigameWindow : MonoBehaviour {

    /// <summary>
    /// Each value, cast to int, picks an element of labelList: Default picks element 0 and GetItem
    /// picks element 1.
    /// </summary>
    public enum LabelType
    {
        Default,
        GetItem,
        Max
    }

    /// <summary>
    /// These two objects are toggled by MinigameWindowManager; nothing in this class activates or
    /// hides them.
    /// </summary>
    public GameObject window;
    public GameObject background;

    /// <summary>
    /// Indexed by LabelType, so it needs more elements than the highest value used; e.g. GetItem
    /// needs at least two, or SetLabel throws IndexOutOfRangeException.
    /// </summary>
    public UILabel[] labelList;
    public UILabel messageText;
    public UILabel messageText2;

    /// <summary>
    /// Each button is shown only by the Open methods that use it; Init hides all nine before every
    /// open.
    /// </summary>
    public UIButton centerOKButton;
    public UIButton yesButton;
    public UIButton noButton;
    public UIButton fukubikiButton;
    public UIButton okBUtton;
    public UIButton cancelButton;
    public UIButton closeButton;

    public UIButton pauseOkBUtton;
    public UIButton pauseCancelButton;

	/// <summary>
	/// Holds the last callbacks registered per role, so the Close methods can pass the same
	/// delegates to EventDelegate.Remove. Each Open overwrites only the slots it uses, and
	/// setCloseCallBack is shared by every kind.
	/// </summary>
	private EventDelegate.Callback setCenterOKCallBack;
	private EventDelegate.Callback setYesCallBack;
	private EventDelegate.Callback setNoCallBack;
	private EventDelegate.Callback setFukubikiCallBack;
	private EventDelegate.Callback setOKCallBack;
	private EventDelegate.Callback setCancelCallBack;
	private EventDelegate.Callback setCloseCallBack;

    /// <summary>
    /// The label picked by the most recent SetLabel call; it receives the message text.
    /// </summary>
    private UILabel label;

    private void SetLabel(LabelType labelType)
    {
        // Cast example: LabelType.GetItem is 1, so labelList[1] becomes the label.
        label = labelList[(int)labelType];
    }

    /// <summary>
    /// Resets the shared widgets so the previous kind's text and buttons don't show. It leaves
    /// onClick lists alone, so delegates from an earlier open remain until the matching Close runs.
    /// </summary>
    private void Init()
    {
        for (int i = 0; i < labelList.Length; i++)
        {
            // Clears every label, not just the one about to be written, so switching LabelType
            // leaves no old text behind.
            labelList[i].text = string.Empty;
        }
        // The activeSelf checks skip SetActive for buttons that are already hidden.
        if (centerOKButton.gameObject.activeSelf)
        {
            centerOKButton.gameObject.SetActive(false);
        }
        if (yesButton.gameObject.activeSelf)
        {
            yesButton.gameObject.SetActive(false);
        }
        if (noButton.gameObject.activeSelf)
        {
            noButton.gameObject.SetActive(false);
        }
        if (fukubikiButton.gameObject.activeSelf)
        {
            fukubikiButton.gameObject.SetActive(false);
        }
        if (okBUtton.gameObject.activeSelf)
        {
            okBUtton.gameObject.SetActive(false);
        }
        if (cancelButton.gameObject.activeSelf)
        {
            cancelButton.gameObject.SetActive(false);
        }
        if (closeButton.gameObject.activeSelf)
        {
            closeButton.gameObject.SetActive(false);
        }
        if (pauseOkBUtton.gameObject.activeSelf)
        {
            pauseOkBUtton.gameObject.SetActive(false);
        }
        if (pauseCancelButton.gameObject.activeSelf)
        {
            pauseCancelButton.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// OKボタンのみのウィンドウを開く
    /// </summary>
    /// <param name="text">表示するテキスト</param>
    /// <param name="callBack">コールバックする関数</param>
    /// <param name="closeCallBack">クローズ時にコールバックする関数</param>
    public void OpenOnlyOKWindow(string text, EventDelegate.Callback callBack, EventDelegate.Callback closeCallBack, LabelType labelType = LabelType.Default)
    {
        // Init must come first, because it hides every button; any button activated before it
        // would be hidden again.
        Init();
        centerOKButton.gameObject.SetActive(true);
        closeButton.gameObject.SetActive(true);
        SetLabel(labelType);
        label.text = text;
        // The caller's callback is added before closeCallBack, so on a press it runs first and the
        // close step, which removes these entries, comes last.
        EventDelegate.Add(centerOKButton.onClick, callBack);
        EventDelegate.Add(centerOKButton.onClick, closeCallBack);
        // The close button does the same as OK, so dismissing the window still runs the caller's
        // callback.
        EventDelegate.Add(closeButton.onClick, callBack);
        EventDelegate.Add(closeButton.onClick, closeCallBack);

		// Stored so CloseOnlyOKWindow can remove the same four registrations.
		setCenterOKCallBack = callBack;
		setCloseCallBack = closeCallBack;
    }

    /// <summary>
    /// ボタンを閉じないOKボタンのみのウィンドウを開く
    /// </summary>
    /// <param name="text">表示するテキスト</param>
    /// <param name="callBack">コールバックする関数</param>
    /// <param name="closeCallBack">クローズ時にコールバックする関数</param>
    public void OpenOnlyOKNotCloseWindow(string text, EventDelegate.Callback callBack, EventDelegate.Callback closeCallBack, LabelType labelType = LabelType.Default)
    {
        Init();
        // Only the center OK button is shown; the close button stays hidden after Init.
        centerOKButton.gameObject.SetActive(true);
        SetLabel(labelType);
        label.text = text;
        EventDelegate.Add(centerOKButton.onClick, callBack);
        EventDelegate.Add(centerOKButton.onClick, closeCallBack);

		setCenterOKCallBack = callBack;
		setCloseCallBack = closeCallBack;
    }

    /// <summary>
    /// YesNoボタンを開く
    /// </summary>
    /// <param name="text">表示するテキスト</param>
    /// <param name="yesCallBack">Yesボタンを押した時にコールバックする関数</param>
    /// <param name="noCallBack">Noボタンを押した時にコールバックする関数</param>
    /// <param name="closeCallBack">クローズ時にコールバックをする関数</param>
    public void OpenYesWindow(string text, EventDelegate.Callback yesCallBack, EventDelegate.Callback noCallBack, EventDelegate.Callback closeCallBack, LabelType labelType = LabelType.Default)
    {
        Init();
        yesButton.gameObject.SetActive(true);
        noButton.gameObject.SetActive(true);
        closeButton.gameObject.SetActive(true);
        SetLabel(labelType);
        label.text = text;
        EventDelegate.Add(yesButton.onClick, yesCallBack);
        EventDelegate.Add(yesButton.onClick, closeCallBack);
        // No and the close button share noCallBack, so dismissing the window counts as No.
        EventDelegate.Add(noButton.onClick, noCallBack);
        EventDelegate.Add(noButton.onClick, closeCallBack);
        EventDelegate.Add(closeButton.onClick, noCallBack);
        EventDelegate.Add(closeButton.onClick, closeCallBack);

		setYesCallBack = yesCallBack;
		setNoCallBack = noCallBack;
		setCloseCallBack = closeCallBack;
    }

    /// <summary>
    /// ポーズ用ウィンドウ
    /// </summary>
    public void OpenPauseWindow(string text, EventDelegate.Callback yesCallBack, EventDelegate.Callback noCallBack, EventDelegate.Callback closeCallBack, LabelType labelType = LabelType.Default)
    {
        Init();
        pauseOkBUtton.gameObject.SetActive(true);
        pauseCancelButton.gameObject.SetActive(true);
        closeButton.gameObject.SetActive(true);
        SetLabel(labelType);
        label.text = text;
        // Only the pause buttons and the close button are shown; yesButton and noButton stay
        // hidden after Init.
        EventDelegate.Add(pauseOkBUtton.onClick, yesCallBack);
        EventDelegate.Add(pauseOkBUtton.onClick, closeCallBack);
        EventDelegate.Add(pauseCancelButton.onClick, noCallBack);
        EventDelegate.Add(pauseCancelButton.onClick, closeCallBack);
        // The close button runs yesCallBack here, so dismissing the pause window acts like the
        // pause OK button.
        EventDelegate.Add(closeButton.onClick, yesCallBack);
        EventDelegate.Add(closeButton.onClick, closeCallBack);

        setYesCallBack = yesCallBack;
        setNoCallBack = noCallBack;
        setCloseCallBack = closeCallBack;
    }

    /// <summary>
    /// YesNoボタンを開く
    /// </summary>
    /// <param name="text">表示するテキスト</param>
    /// <param name="yesCallBack">Yesボタンを押した時にコールバックする関数</param>
    /// <param name="noCallBack">Noボタンを押した時にコールバックする関数</param>
    /// <param name="closeCallBack">クローズ時にコールバックをする関数</param>
    public void OpenYesNotCloseWindow(string text, EventDelegate.Callback yesCallBack, EventDelegate.Callback noCallBack, EventDelegate.Callback closeCallBack, LabelType labelType = LabelType.Default)
    {
        Init();
        // The close button is not shown, so the window only ends through Yes or No.
        yesButton.gameObject.SetActive(true);
        noButton.gameObject.SetActive(true);
        SetLabel(labelType);
        label.text = text;
        EventDelegate.Add(yesButton.onClick, yesCallBack);
        EventDelegate.Add(yesButton.onClick, closeCallBack);
        EventDelegate.Add(noButton.onClick, noCallBack);
        EventDelegate.Add(noButton.onClick, closeCallBack);

		setYesCallBack = yesCallBack;
		setNoCallBack = noCallBack;
		setCloseCallBack = closeCallBack;
    }

    /// <summary>
    /// YesNoボタン(Fukubikiバージョン)を開く
    /// </summary>
    /// <param name="text">表示するテキスト</param>
    /// <param name="yesCallBack">Yesボタンを押した時にコールバックする関数</param>
    /// <param name="fukubikiCallBack">Fukubikiボタンを押した時にコールバックする関数</param>
    /// <param name="closeCallBack">クローズ時にコールバックをする関数</param>
    public void OpenFukubikiWindow(string text, EventDelegate.Callback yesCallBack, EventDelegate.Callback fukubikiCallBack, EventDelegate.Callback closeCallBack, LabelType labelType = LabelType.Default)
    {
        Init();
        // Yes and Fukubiki are shown; setNoCallBack is not touched, so it keeps whatever an
        // earlier open stored.
        yesButton.gameObject.SetActive(true);
        fukubikiButton.gameObject.SetActive(true);
        SetLabel(labelType);
        label.text = text;
        EventDelegate.Add(yesButton.onClick, yesCallBack);
        EventDelegate.Add(yesButton.onClick, closeCallBack);
        EventDelegate.Add(fukubikiButton.onClick, fukubikiCallBack);
        EventDelegate.Add(fukubikiButton.onClick, closeCallBack);

		setYesCallBack = yesCallBack;
		setFukubikiCallBack = fukubikiCallBack;
		setCloseCallBack = closeCallBack;
    }

    /// <summary>
    /// OCKボタンを開く
    /// </summary>
    /// <param name="text">表示するテキスト</param>
    /// <param name="okCallBack">OKボタンを押した時にコールバックする関数</param>
    /// <param name="cancelCallBack">Cancelボタンを押した時にコールバックする関数</param>
    /// <param name="closeCallBack">クローズ時にコールバックする関数</param>
    public void OpenOKWindow(string text, EventDelegate.Callback okCallBack, EventDelegate.Callback cancelCallBack, EventDelegate.Callback closeCallBack, LabelType labelType = LabelType.Default)
    {
        Init();
        okBUtton.gameObject.SetActive(true);
        cancelButton.gameObject.SetActive(true);
        closeButton.gameObject.SetActive(true);
        SetLabel(labelType);
        label.text = text;
        EventDelegate.Add(okBUtton.onClick, okCallBack);
        EventDelegate.Add(okBUtton.onClick, closeCallBack);
        // Cancel and the close button share cancelCallBack, so dismissing the window counts as
        // Cancel.
        EventDelegate.Add(cancelButton.onClick, cancelCallBack);
        EventDelegate.Add(cancelButton.onClick, closeCallBack);
        EventDelegate.Add(closeButton.onClick, cancelCallBack);
        EventDelegate.Add(closeButton.onClick, closeCallBack);

		setOKCallBack = okCallBack;
		setCancelCallBack = cancelCallBack;
		setCloseCallBack = closeCallBack;
    }

    /// <summary>
    /// ボタンを閉じないOKボタンを開く
    /// </summary>
    /// <param name="text">表示するテキスト</param>
    /// <param name="okCallBack">OKボタンを押した時にコールバックする関数</param>
    /// <param name="cancelCallBack">Cancelボタンを押した時にコールバックする関数</param>
    /// <param name="closeCallBack">クローズ時にコールバックする関数</param>
    public void OpenOKNotCloseWindow(string text, EventDelegate.Callback okCallBack, EventDelegate.Callback cancelCallBack, EventDelegate.Callback closeCallBack, LabelType labelType = LabelType.Default)
    {
        Init();
        // As in OpenOKWindow but without the close button, so only OK or Cancel can end it.
        okBUtton.gameObject.SetActive(true);
        cancelButton.gameObject.SetActive(true);
        SetLabel(labelType);
        label.text = text;
        EventDelegate.Add(okBUtton.onClick, okCallBack);
        EventDelegate.Add(okBUtton.onClick, closeCallBack);
        EventDelegate.Add(cancelButton.onClick, cancelCallBack);
        EventDelegate.Add(cancelButton.onClick, closeCallBack);

		setOKCallBack = okCallBack;
		setCancelCallBack = cancelCallBack;
		setCloseCallBack = closeCallBack;
    }

    /// <summary>
    /// OKボタンのみのウィンドウを閉じる
    /// </summary>
    public void CloseOnlyOKWindow()
    {
		// Removes the pairs added by OpenOnlyOKWindow using the stored delegates. If another Open
		// ran in between, the set* fields hold that window's delegates instead.
		EventDelegate.Remove (centerOKButton.onClick, setCenterOKCallBack);
		EventDelegate.Remove (centerOKButton.onClick, setCloseCallBack);
		EventDelegate.Remove (closeButton.onClick, setCenterOKCallBack);
		EventDelegate.Remove (closeButton.onClick, setCloseCallBack);
    }

    /// <summary>
    /// ボタンを閉じないOKボタンのみのウィンドウを閉じる
    /// </summary>
    public void CloseOnlyOKNotCloseWindow()
    {
		// Touches only the center OK button, the sole button this kind registers.
		EventDelegate.Remove (centerOKButton.onClick, setCenterOKCallBack);
		EventDelegate.Remove (centerOKButton.onClick, setCloseCallBack);
    }

    /// <summary>
    /// YesNoボタンを閉じる
    /// </summary>
    public void CloseYesWindow()
    {
		// Mirrors OpenYesWindow's six registrations, including the close button's noCallBack
		// entry.
		EventDelegate.Remove (yesButton.onClick, setYesCallBack);
		EventDelegate.Remove (yesButton.onClick, setCloseCallBack);
		EventDelegate.Remove (noButton.onClick, setNoCallBack);
		EventDelegate.Remove (noButton.onClick, setCloseCallBack);
		EventDelegate.Remove (closeButton.onClick, setNoCallBack);
        EventDelegate.Remove(closeButton.onClick, setCloseCallBack);
    }

    /// <summary>
    /// ボタンを閉じないYesNoボタンを閉じる
    /// </summary>
    public void CloseYesNotCloseWindow()
    {
        // Four removals only, matching the four registrations made by OpenYesNotCloseWindow.
        EventDelegate.Remove(yesButton.onClick, setYesCallBack);
        EventDelegate.Remove(yesButton.onClick, setCloseCallBack);
        EventDelegate.Remove(noButton.onClick, setNoCallBack);
        EventDelegate.Remove(noButton.onClick, setCloseCallBack);
    }

    /// <summary>
    /// ボタンを閉じないYesNoボタン(Fukubikiバージョン)を閉じる
    /// </summary>
    public void CloseFukubikiWindow()
    {
		// Removes only the Yes and Fukubiki entries; this kind never registers the close button.
		EventDelegate.Remove (yesButton.onClick, setYesCallBack);
		EventDelegate.Remove (yesButton.onClick, setCloseCallBack);
		EventDelegate.Remove (fukubikiButton.onClick, setFukubikiCallBack);
        EventDelegate.Remove(fukubikiButton.onClick, setCloseCallBack);
    }

    /// <summary>
    /// OKボタンを閉じる
    /// </summary>
    public void CloseOKWindow()
    {
		// Mirrors OpenOKWindow, including the close button's cancelCallBack entry.
		EventDelegate.Remove (okBUtton.onClick, setOKCallBack);
		EventDelegate.Remove (okBUtton.onClick, setCloseCallBack);
		EventDelegate.Remove (cancelButton.onClick, setCancelCallBack);
		EventDelegate.Remove (cancelButton.onClick, setCloseCallBack);
		EventDelegate.Remove (closeButton.onClick, setCancelCallBack);
        EventDelegate.Remove(closeButton.onClick, setCloseCallBack);
    }

    /// <summary>
    /// ボタンを閉じないOKボタンを閉じる
    /// </summary>
    public void CloseOKNotCloseWindow()
    {
        // Removes only the OK and Cancel entries, since this kind shows no close button.
        EventDelegate.Remove(okBUtton.onClick, setOKCallBack);
        EventDelegate.Remove(okBUtton.onClick, setCloseCallBack);
        EventDelegate.Remove(cancelButton.onClick, setCancelCallBack);
        EventDelegate.Remove(cancelButton.onClick, setCloseCallBack);
    }
}
