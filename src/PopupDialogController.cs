using UnityEngine;

/// <summary>
/// A message dialog with a title, a text and OK, or OK and Cancel. A button sends its method to the
/// listener, when the listener has it, and closes the dialog; the back key acts as Cancel.
/// </summary>
public class PopupDialogController : MonoBehaviour {
	public UILabel titleLabel;
	public UILabel descLabel;
	public GameObject cancelButton;

	private GameObject listener;
	private string okFunction;
	private string cancelFunction;

	/// <summary>
	/// Opens a dialog and returns its object. No caller sets the last two arguments; the dialog has no use
	/// for them.
	/// </summary>
	public static GameObject Create(string title, string desc, PopupType type, GameObject listener = null, string okFunction = "", string cancelFunction = "", string etcFunction = "", bool isEtc = false)
	{
		GameObject dialog = Instantiate(Common.ResourceLoad("Prefabs/UI/PopupDialog", FileType.prefab, true)) as GameObject;
		PopupDialogController controller = dialog.GetComponent<PopupDialogController>();
		controller.titleLabel.text = title;
		controller.descLabel.text = desc;
		controller.cancelButton.SetActive(PopupType.MB_OKCancle == type);
		controller.listener = listener;
		controller.okFunction = okFunction;
		controller.cancelFunction = cancelFunction;
		return dialog;
	}

	public void OnOK()
	{
		Close(okFunction);
	}

	public void OnCancel()
	{
		Close(cancelFunction);
	}

	public void AndroidBackKey()
	{
		OnCancel();
	}

	private void Close(string function)
	{
		gameObject.SetActive(false);
		Destroy(gameObject);
		if (null != listener && string.Empty != function) {
			listener.SendMessage(function, SendMessageOptions.DontRequireReceiver);
		}
	}
}
