/*
 * Shows the player's money now and keeps the text updated from CurrentMoneyObservable through
 * UniRx.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class InfoDisplay : MonoBehaviour
{
	[SerializeField]
	private Text currentMoneyTextView;

	public void Initialize (Player player)
	{
		currentMoneyTextView.text = player.CurrentMoney.ToString ();

		player.CurrentMoneyObservable
			.Select (it => it.ToString ())
			.SubscribeToText (currentMoneyTextView);
	}
}
