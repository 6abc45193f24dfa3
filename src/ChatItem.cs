/*
 * Text fields for one chat row, filled by ChatPopup.NewMessage.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatItem : MonoBehaviour {

	public Text Sender;
	public Text Message;
}
