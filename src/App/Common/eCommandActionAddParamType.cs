/*
 * Lists ways a command action raises or lowers values; Max, value 5, ends the range.
 */
namespace Samurai.App.Common {
	public enum eCommandActionAddParamType {
		None = 0,
		ParamAdd,                  //パラメーターを上げる。
		ParamDec,                  //パラメーターを下げる。
		STParamAdd,                //行動値を上げる。
		STParamDec,                //行動値を下げる。
		Max
	}
}
