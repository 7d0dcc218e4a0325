// Replaces NGUI: UICenterOnChild, which springs the scroll view above it so that a chosen (or the
// nearest) child sits in the middle of the view, and reports that child.
using System.Collections.Generic;
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public float springStrength = 8f;
	public OnCenterCallback onCenter;

	UIScrollView mScrollView;
	GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	protected void Start()
	{
		Recenter();
	}

	bool FindScrollView()
	{
		if (mScrollView == null)
		{
			mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
			if (mScrollView != null) mScrollView.centerOnChild = this;
		}
		return mScrollView != null && mScrollView.panel != null;
	}

	/// <summary>The centre of the view, in the panel's space.</summary>
	Vector3 PanelCenter()
	{
		Vector4 cr = mScrollView.panel.finalClipRegion;
		return new Vector3(cr.x, cr.y, 0f);
	}

	/// <summary>Centres on the active child nearest the middle of the view.</summary>
	public void Recenter()
	{
		if (!FindScrollView()) return;
		Transform trans = transform;
		if (trans.childCount == 0) return;

		Transform panelTrans = mScrollView.panel.cachedTransform;
		Vector3 center = PanelCenter();
		float min = float.MaxValue;
		Transform closest = null;

		UIGrid grid = GetComponent<UIGrid>();
		List<Transform> list;
		if (grid != null) list = grid.GetChildList();
		else
		{
			list = new List<Transform>();
			for (int i = 0; i < trans.childCount; ++i) list.Add(trans.GetChild(i));
		}

		foreach (Transform t in list)
		{
			if (!t.gameObject.activeInHierarchy) continue;
			float sqrDist = (panelTrans.InverseTransformPoint(t.position) - center).sqrMagnitude;
			if (sqrDist < min)
			{
				min = sqrDist;
				closest = t;
			}
		}
		CenterOn(closest, center);
	}

	public void CenterOn(Transform target)
	{
		if (FindScrollView()) CenterOn(target, PanelCenter());
	}

	void CenterOn(Transform target, Vector3 panelCenter)
	{
		if (target != null && mScrollView != null && mScrollView.panel != null)
		{
			Transform panelTrans = mScrollView.panel.cachedTransform;
			mCenteredObject = target.gameObject;

			Vector3 localOffset = panelTrans.InverseTransformPoint(target.position) - panelCenter;
			if (!mScrollView.canMoveHorizontally) localOffset.x = 0f;
			if (!mScrollView.canMoveVertically) localOffset.y = 0f;
			localOffset.z = 0f;

			SpringPanel.Begin(mScrollView.panel.cachedGameObject, panelTrans.localPosition - localOffset, springStrength);
		}
		else mCenteredObject = null;

		if (onCenter != null) onCenter(mCenteredObject);
	}
}
