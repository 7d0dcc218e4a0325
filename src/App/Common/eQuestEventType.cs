/*
 * Quest event kinds, which have no Max member; Demo2Db is last, at 11.
 */
namespace Samurai.App.Common
{
	public enum eQuestEventType
	{
		None,
		Demo2D,
		Demo3D,
		Movie,
		Tutorial,
		Next,
		Field,
		Catalog,
		Gacha,
		Result,
		Wave,
		Demo2Db
	}
}
