/*
 * Drives a single on-screen die through a physics throw combined with a tweened rotation toward
 * the face set by SetDiceNumber, then a delayed reset back under the button. A roll runs
 * RollTheDice, then the 0.85 s rotation tween, whose completion starts a 3 s wait, after which the
 * die is restored from the values cached in Start and onDiceRollComplete fires. The first instance
 * becomes the static Instance, and later ones destroy themselves. The timer methods tween
 * DiceTimerImg apart from the roll and disable the button when they end.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Dice : MonoBehaviour
{
	public delegate void DiceRollComplete();

	public static Dice Instance;

	public GameObject DiceObj;

	public GameObject Dicebtn;

	private GameObject DiceTemp;

	private Vector3 Firstpos;

	private Vector3 lastpos;

	private Vector3 FirstAngle;

	public Button Dicebtn_button;

	public Rigidbody diceRig;

	public Transform diceTrans;

	public Zoom zoomScript;

	public Image DiceTimerImg;

	private int DiceNumber;

	public Dice.DiceRollComplete onDiceRollComplete;

	public DateTime DiceStartUTCTime;

	public void Awake()
	{
		Debug.LogWarning("assigning instance");
		if (Dice.Instance == null)
		{
			Dice.Instance = this;
			return;
		}
		if (Dice.Instance != this)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void Start()
	{
		// Keeps the die's starting local position, rotation and scale on a separate holder object
		// so that DiceReset can put the die back after the throw.
		this.diceTrans = this.DiceObj.transform;
		this.DiceTemp = new GameObject();
		this.DiceTemp.gameObject.name = "DiceTemp";
		this.DiceTemp.transform.localRotation = this.diceTrans.localRotation;
		this.DiceTemp.transform.localPosition = this.diceTrans.localPosition;
		this.DiceTemp.transform.localScale = this.diceTrans.localScale;
	}

	public void SetDiceNumber(int DiceNo)
	{
		this.DiceNumber = DiceNo;
	}

	public void RollTheDice()
	{
		// The button stays disabled through the roll, and nothing in this class turns it back on.
		this.Dicebtn_button.interactable = false;
		this.diceTrans.parent = null;
		this.diceRig.useGravity = true;
		this.diceTrans.localScale = new Vector3(42f, 42f, 42f);
		this.Firstpos = this.diceTrans.position;
		this.lastpos = new Vector3(0f, -2f, -10f);
		// The direction points from the die toward the fixed spot (0, -2, -10), and the force
		// below grows with that distance, the factor 60 and the body's mass.
		Vector3 direction = (this.lastpos - this.Firstpos).normalized;
		this.DiceAnimationRotationPlay(this.DiceNumber);
		// DiceAnimationRotationPlay makes the body kinematic, so it is switched back here, after
		// that call, or AddForce would have no effect.
		this.diceRig.isKinematic = false;
		this.diceRig.AddForce(direction * Vector3.Distance(this.lastpos, this.Firstpos) * 60f * this.diceRig.mass, ForceMode.Force);
		base.StartCoroutine(this.DiceSound());
	}

	private IEnumerator DiceSound()
	{
		yield return new WaitForSeconds(0.4f);
		SoundManager.instance.DiceRollSound();
		yield break;
	}

	/// <summary>
	/// Turns the die to the angles for DiceNo over 0.85 s while it flies; iTween then sends
	/// DiceAnimationComplete to this object, which starts the reset.
	/// </summary>
	private void DiceAnimationRotationPlay(int DiceNo)
	{
		this.zoomScript.enabled = false;
		this.diceRig.isKinematic = true;
		iTween.ValueTo(this.DiceObj, iTween.Hash(new object[]
		{
			"from",
			this.diceTrans.eulerAngles,
			"to",
			this.DiceAngle(DiceNo),
			"time",
			0.85f,
			"onupdate",
			new Action<object>(delegate(object newVal)
			{
				this.diceTrans.eulerAngles = (Vector3)newVal;
			}),
			"oncomplete",
			"DiceAnimationComplete",
			"oncompletetarget",
			base.gameObject
		}));
	}

	public void DiceZoomAnim()
	{
		iTween.ValueTo(this.Dicebtn, iTween.Hash(new object[]
		{
			"from",
			0.375f,
			"to",
			0.75f,
			"time",
			0.4f,
			"easetype",
			iTween.EaseType.easeOutBounce,
			"onupdate",
			new Action<object>(delegate(object newVal)
			{
				this.Dicebtn.transform.localScale = new Vector3((float)newVal, (float)newVal, this.Dicebtn.transform.localScale.z);
			}),
			"oncomplete",
			"TimerComplete1",
			"oncompletetarget",
			base.gameObject
		}));
	}

	private void DiceAnimationComplete()
	{
		base.StartCoroutine(this.DiceReset());
	}

	public void ResetDice()
	{
	}

	/// <summary>
	/// After 3 s the body is stopped, made kinematic and reparented under Dicebtn before the cached
	/// local values are applied, so those values are read relative to the button.
	/// </summary>
	private IEnumerator DiceReset()
	{
		yield return new WaitForSeconds(3f);
		this.diceRig.useGravity = false;
		this.diceRig.isKinematic = true;
		this.diceRig.velocity = Vector3.zero;
		this.diceTrans.parent = this.Dicebtn.transform;
		this.diceTrans.localPosition = this.DiceTemp.transform.localPosition;
		this.diceTrans.localRotation = this.DiceTemp.transform.localRotation;
		this.diceTrans.localScale = this.DiceTemp.transform.localScale;
		if (this.onDiceRollComplete != null)
		{
			this.onDiceRollComplete();
		}
		yield break;
	}

	private Vector3 DiceAngle(int no)
	{
		Vector3 zero = Vector3.zero;
		switch (no)
		{
		case 1:
			return new Vector3(0f, 0f, 90f);
		case 2:
			return new Vector3(270f, 90f, 0f);
		case 3:
			return new Vector3(0f, 90f, 0f);
		case 4:
			return new Vector3(90f, 90f, 0f);
		case 5:
			return new Vector3(0f, 0f, 270f);
		case 6:
			return new Vector3(0f, 90f, 180f);
		// Numbers outside 1 to 6, including 0 if SetDiceNumber was never called, get the same
		// angles as 1.
		default:
			return new Vector3(0f, 0f, 90f);
		}
	}

	public void StartDiceAnimationofTimer(float timer)
	{
		// The start time is stamped before the recovery check, so it is updated even when no fill
		// animation runs.
		this.DiceStartUTCTime = DateTime.UtcNow;
		if (GameManager.recoveringLostTurns)
		{
			return;
		}
		// Stopping the running tween first keeps a restarted timer from competing with the
		// previous one over fillAmount.
		iTween.Stop(this.DiceTimerImg.gameObject);
		this.DiceTimerImg.fillAmount = 0f;
		iTween.ValueTo(this.DiceTimerImg.gameObject, iTween.Hash(new object[]
		{
			"from",
			0,
			"to",
			1,
			"time",
			timer,
			"onupdate",
			new Action<object>(delegate(object newVal)
			{
				this.DiceTimerImg.fillAmount = (float)newVal;
			}),
			"oncomplete",
			"DiceTimerComplete",
			"oncompletetarget",
			base.gameObject,
			"oncompleteparams",
			this.DiceTimerImg
		}));
	}

	/// <summary>
	/// Resumes the fill from startValue, but the rest of the fill still takes the full timer
	/// seconds.
	/// </summary>
	public void StartDiceAnimationofTimer(float startValue, float timer)
	{
		this.DiceStartUTCTime = DateTime.UtcNow;
		if (GameManager.recoveringLostTurns)
		{
			return;
		}
		iTween.Stop(this.DiceTimerImg.gameObject);
		this.DiceTimerImg.fillAmount = startValue;
		iTween.ValueTo(this.DiceTimerImg.gameObject, iTween.Hash(new object[]
		{
			"from",
			startValue,
			"to",
			1,
			"time",
			timer,
			"onupdate",
			new Action<object>(delegate(object newVal)
			{
				this.DiceTimerImg.fillAmount = (float)newVal;
			}),
			"oncomplete",
			"DiceTimerComplete",
			"oncompletetarget",
			base.gameObject,
			"oncompleteparams",
			this.DiceTimerImg
		}));
	}

	private void DiceTimerComplete()
	{
		this.DiceTimerImg.fillAmount = 0f;
		this.Dicebtn_button.interactable = false;
	}

	/// <summary>
	/// Ends the timer at once and leaves the same state that DiceTimerComplete leaves.
	/// </summary>
	public void StopDiceTimer()
	{
		iTween.Stop(this.DiceTimerImg.gameObject);
		this.DiceTimerImg.fillAmount = 0f;
		this.Dicebtn_button.interactable = false;
	}
}
