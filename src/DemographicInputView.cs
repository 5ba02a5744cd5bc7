/*
 * Collects sex and age through two child windows and reports them when the decision button is
 * pressed. The picked values stay in fields across openings, while Show disables the decision
 * button until a picker reports again. Each picker callback re-enables the button only when both
 * fields hold values.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class DemographicInputView : MonoBehaviour
{
	[SerializeField] Button sexButton;
	[SerializeField] Button ageButton;
	[SerializeField] Button decisionButton;
	[SerializeField] Button closeButton;

	[SerializeField] Text sexText;
	[SerializeField] Text ageText;
	[SerializeField] SexInputWindow sexInputWindow;
	[SerializeField] AgeInputWindow ageInputWindow;

	int? age = null;
	Sex? sex = null;

	Action<Sex, int> decisionCallback;
	Action closeCallback;

	void Awake()
	{
		decisionButton.onClick.AddListener(() =>
		{
			gameObject.SetActive(false);

			if (decisionCallback != null)
				{
					// Reading .Value relies on the button becoming interactable only once both sex
					// and age hold values.
					decisionCallback(sex.Value, age.Value);
				}
		});

		closeButton.onClick.AddListener(() =>
		{
			gameObject.SetActive(false);

			if (closeCallback != null)
			{
				closeCallback();
			}
		});

		sexButton.onClick.AddListener(() =>
		{
			sexInputWindow.Show(sex, (result) =>
			{
				sex = result;
				// Any value other than Male shows the second label.
				sexText.text = (sex == Sex.Male) ? "男性" : "女性";

				decisionButton.interactable = sex.HasValue && age.HasValue;
			});
		});

		ageButton.onClick.AddListener(() =>
		{
			ageInputWindow.Show(age, (result) =>
			{
				age = result;
				ageText.text = string.Format("{0}歳", result);

				decisionButton.interactable = sex.HasValue && age.HasValue;
			});
		});
	}

	public void Show(Action closeCallback, Action<Sex, int> decisionCallback)
	{
		gameObject.SetActive(true);
		this.decisionCallback = decisionCallback;
		this.closeCallback = closeCallback;

		decisionButton.interactable = false; // 一度開いたらいつも通り inactive に戻す
	}
}
