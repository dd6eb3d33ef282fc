/*
 * Shows a chat message in a label capped at 256 pixels wide. The one-argument SetMessage reuses
 * the bubble and hides it after 5 seconds. The four-argument overload makes the bubble follow a
 * target at an offset and destroys it after 5 seconds.
 */
using UnityEngine;

public class ChatBubble : MonoBehaviour {

	[SerializeField]private UILabel chat_UILabel;

	Transform target;
	Vector3 offset;

	public void SetMessage(string _message)
	{
		// Disabling stops Update, so the bubble no longer follows an earlier target.
		enabled = false;

		// The label first resizes freely to measure the text; if it would pass 256 wide, the width
		// is fixed at 256 and the height grows, wrapping the text.
		chat_UILabel.overflowMethod = UILabel.Overflow.ResizeFreely;
		chat_UILabel.text = _message;
		if (chat_UILabel.width > 256) {
			chat_UILabel.overflowMethod = UILabel.Overflow.ResizeHeight;
			chat_UILabel.width = 256;
			chat_UILabel.text = _message;
		}

		if (!gameObject.activeSelf) {
			gameObject.SetActive (true);
		}
		// Restarts the 5-second timer, so a new message gets its full time.
		if (IsInvoking ("CloseChatBubble")) {
			CancelInvoke ("CloseChatBubble");
		}
		Invoke ("CloseChatBubble", 5);

	}
	
	public void SetMessage(string _message,Transform _target,Vector3 _offset,float _size)
	{
		enabled = true;
		target = _target;
		offset = _offset;

		transform.localScale = Vector3.one * _size;

		chat_UILabel.overflowMethod = UILabel.Overflow.ResizeFreely;
		chat_UILabel.text = _message;
		if (chat_UILabel.width > 256) {
			chat_UILabel.overflowMethod = UILabel.Overflow.ResizeHeight;
			chat_UILabel.width = 256;
			chat_UILabel.text = _message;
		}

		if (!gameObject.activeSelf) {
			gameObject.SetActive (true);
		}

		Destroy (gameObject, 5);
	}

	void CloseChatBubble()
	{
		gameObject.SetActive (false);
	}

	void Update()
	{
		
		if (target != null) {
			
			transform.position = target.position + offset;
		}
	}

}
