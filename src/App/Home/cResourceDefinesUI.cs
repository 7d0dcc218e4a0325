/*
 * Resource paths of common and home UI prefabs, in the same "UI/Area/Name" form passed to rm.Load
 * elsewhere; each value must match its asset path exactly.
 */
namespace Samurai.App.Home
{
	public static class cResourceDefinesUI
	{
		public const string CommonSamuraiThumb = "UI/Common/SamuraiThumb";
		public const string HomeUIInventry = "UI/Home/UIInventry";
		public const string HomeUICatalogDetailWeaponStatus = "UI/Home/UICatalogDetailWeaponStatus";
		public const string HomeUICatalogListitem = "UI/Home/UICatalogListitem";
		public const string HomeUICatalogListitemChapter = "UI/Home/UICatalogListitemChapter";
		public const string HomeUICatalogListitemChara = "UI/Home/UICatalogListitemChara";
		public const string HomeUICatalogListitemMenu = "UI/Home/UICatalogListitemMenu";
	}
}
