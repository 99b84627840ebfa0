/*
 * Keeps one full-screen cover alive across scene loads and animates its opacity; the cover is a
 * UITexture whose material alpha is changed. Awake claims the first instance. startIn raises alpha
 * from 0 to 1 and startOut lowers it from 1 to 0, both over 0.3 seconds through start and anim,
 * while changeAlpha sets the alpha at once. Whenever alpha ends at 0, the cover object is switched
 * off.
 */
using UnityEngine;
using System.Collections;

public class Fade : MonoBehaviour
{
	private static Fade _instance;
	private float m_alphaFrom;
	private float m_alphaTo;
	private float m_animStartTime;
	private static float _duration = 0.3f;
	private GameObject m_gameObj;
	private Material m_material;

	public bool m_isAnimating;

	public static Fade Instance
	{
		get
		{
			// This only logs; the caller still gets null and fails on its next member access.
			if (_instance == null)
			{
				Debug.LogError("Error when getting Fade instance");
			}
			return _instance;
		}
	}

	void Awake()
	{
		// A later instance leaves _instance unchanged, so the first cover stays the one in use.
		if (_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(this);
			UITexture tex = gameObject.GetComponentInChildren<UITexture>();
			this.m_material = tex.material;
			this.m_gameObj = tex.gameObject;
			this.m_isAnimating = false;
		}
	}

	public IEnumerator startIn()
	{
		yield return StartCoroutine(start(0.0f, 1.0f));
	}

	public IEnumerator startOut()
	{
		yield return StartCoroutine(start(1.0f, 0.0f));
	}
	IEnumerator start(float alphaFrom, float alphaTo)
	{
		// A request made while a fade is running returns at once and is not queued, so a caller
		// waiting on it may continue before that fade has ended.
		if (this.m_isAnimating)
		{
			yield break;
		}
		this.m_alphaFrom = alphaFrom;
		this.m_alphaTo = alphaTo;
		this.m_animStartTime = Time.time;
		yield return StartCoroutine (anim ());
	}

	IEnumerator anim()
	{
		this.m_isAnimating = true;
		this.m_gameObj.SetActive(true);
		Color color = this.m_material.color;
		while ((Time.time - this.m_animStartTime) < _duration)
		{
			// Linear over _duration: 0.15 s into startIn gives alpha 0.5.
			color.a = Mathf.Lerp(this.m_alphaFrom, this.m_alphaTo, (Time.time - this.m_animStartTime) / _duration);
			this.m_material.color = color;
			yield return 0;
		}
		color.a = this.m_alphaTo;
		if (color.a < 0.0f)
		{
			color.a = 0.0f;
		}
		else if (color.a > 1.0f)
		{
			color.a = 1.0f;
		}
		this.m_material.color = color;
		// A fully transparent cover is switched off so it no longer draws.
		if (color.a <= 0.0f)
		{
			this.m_gameObj.SetActive(false);
		}
		this.m_isAnimating = false;
	}

	public IEnumerator changeAlpha(bool bChange)
	{
		float m_alphaChange = 0.0f;
		if (bChange)
		{
			m_alphaChange = 1.0f;
			// A fade out may have turned the cover off, so it is turned on again.
			this.m_gameObj.SetActive(true);
		}
		else
		{
			m_alphaChange = 0.0f;
		}
		Color color = this.m_material.color;
		color.a = m_alphaChange;
		this.m_material.color = color;
		if (color.a <= 0.0f)
		{
			this.m_gameObj.SetActive(false);
		}
		yield return 0;
	}
}
