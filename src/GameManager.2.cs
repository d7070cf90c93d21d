/// <summary>
/// Members are numbered by declaration order, so inserting one shifts every later value.
/// </summary>
public enum GameState {
	Menu,
	LoadingQueue,
	InGame,
	Paused,
	GameOver,
	WatchingVideo,
	BeforeCountDown,
	Countdown,
	Unpause,
	Store,
	Credits,
}

public enum SoundEffects {
	Jump,
	FallWater,
	FallGarbage,
	FallSpace,
	GameOver,
	Countdown,
	ButtonPress,
	BuyButton,
	BonusDiamonds,
	CharacterSwap,
	BackgroundSwap
}
