/*
 * Hides every star, then shows the first (int)rare + 1, so enum value 0 shows one star.
 */
using UnityEngine;
using Samurai.App.Common;
using System.Collections.Generic;

/// <summary>
/// レアリティの星の表示を管理
/// </summary>
public class GalnovoDemoStatusRarity : MonoBehaviour {

	[SerializeField] private List<GameObject> RarityStarList;

	public void Init( eRare rare )
	{
		int rareInt = (int)rare +1;

		foreach( GameObject obj in RarityStarList )
		{
			obj.SetActive(false);
		}

		//0から始まる
		for( int count = 0 ; count < rareInt; count++ )
		{
			// The list needs at least that many stars, or indexing throws
			// ArgumentOutOfRangeException.
			RarityStarList[count].SetActive(true);
		}
	}
}
