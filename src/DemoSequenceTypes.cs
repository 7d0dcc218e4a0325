public enum MainSequenceType
{
	Demo3D      = 0,
	Demo2DStart = 1,
	inDemo2D    = 2,
}

public enum SubSequenceType
{
	Animator      = 0,
	UI            = 1,
	Effect        = 2,
	Sound         = 3,
	Gameobject    = 4,
	Texture       = 5,
	AmbientLight  = 6,
	soundEvent    = 7,
	MaterialColor = 8,
	LipSync       = 9,
}

public enum EffectControl
{
	Play            = 0,
	Stop            = 1,
	setActive_true  = 2,
	setActive_false = 3,
}

public enum UIControl
{
	Play            = 0,
	Stop            = 1,
	setActive_true  = 2,
	setActive_false = 3,
}

public enum GameobjectControl
{
	setActive_true         = 0,
	setActive_false        = 1,
	renderers_enable_true  = 2,
	renderers_enable_false = 3,
}

public enum SoundControl
{
	PlayPermanentlySE = 0,
	playSE            = 1,
	playVoice         = 2,
	playBGM           = 3,
	stopBGM           = 4,
	playJingle        = 5,
}
