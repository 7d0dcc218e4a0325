/*
 * None is 0, No1 through No7 take 1 to 7, and Max is 8.
 */
namespace Samurai.App.Common {
	//ドラム
	public enum eDrum {
		None = 0,

		No1,
		No2,
		No3,
		No4,
		No5,
		No6,
		No7,

		Max
	};
}
