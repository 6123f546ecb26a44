// Stand-in for the custom full-screen ads service: no ad is fetched or shown. It keeps the object
// that gets its callbacks and the interval that the scene sets.
using UnityEngine;

public class TGCustomAds : MonoBehaviour
{
	public int m_fullScreenIntervalCount;
	public GameObject m_delegate;

	public void SetDelegate(GameObject obj)
	{
		m_delegate = obj;
	}

	public int GetFullScreenIntervalCount()
	{
		return m_fullScreenIntervalCount;
	}
}
