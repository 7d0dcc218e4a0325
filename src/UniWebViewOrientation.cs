public enum UniWebViewOrientation
{
	Portrait  = 0,
	LandScape = 1,
}
