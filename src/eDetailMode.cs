/*
 * The panel modes have explicit values 0 to 3, with MaterialSamurai = 0 as the default.
 */
using UnityEngine;

namespace Samurai
{
	namespace App
    {
		namespace Common
        {
			namespace Detail
			{
				// 詳細パネルモード
				public enum eDetailMode
				{
					MaterialSamurai = 0,

					StatusCatalogWeapon = 1,
					StatusCatalogKunoichiWeapon = 2,
					StatusCatalogEnemy = 3,
				}
			}
		}
	}
}
