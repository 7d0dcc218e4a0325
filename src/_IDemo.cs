/*
 * Declares two demo interfaces: an internal one whose init returns an IEnumerator, and a public
 * one that runs, skips and reports a 2D demo by index.
 */
using System.Collections;
using System.Collections.Generic;

namespace Samurai
{
	namespace App
	{
		namespace Demo
        {
			// demo / load 初期化インターフェイス
			internal interface ILoad
			{
				IEnumerator	init();
				string		rootName();
				int			index();
				void		dispose();
			}

			// basic / Draw に実装させる interface
			public interface IExecDemo2D
			{
				IEnumerator demo2D(int index);
				void        skipDemo2d();
				bool        isDemo2D{ get; }
			}
		}
	}
}
