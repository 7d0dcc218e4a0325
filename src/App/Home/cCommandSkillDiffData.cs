/// @file cCommandSkillDiffData.cs
/// <summary>
/// コマンドスキルレベル差分データ管理クラス
/// </summary>
/// 

using Samurai.App;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// Records one command's level change; all properties are set only by the constructor.
	/// </summary>
	public class cCommandSkillDiffData
	{
		/// <summary>
		/// For example, (id, 2, 3, 0) gives BeforeLevel 2, AfterLevel 3 and CommandIndex 0.
		/// </summary>
		public cCommandSkillDiffData( Samurai.App.Common.eCommandAction id, int before, int after, int commandIndex )
		{
			this.CommandID = id;
			this.BeforeLevel = before;
			this.AfterLevel = after;
			this.CommandIndex = commandIndex;
		}

		public Samurai.App.Common.eCommandAction CommandID
		{
			get; private set;
		}

		public int BeforeLevel
		{
			get; private set;
		}

		public int AfterLevel
		{
			get; private set;
		}

		public int CommandIndex
		{
			get; private set;
		}
	}
}
