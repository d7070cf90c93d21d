/// <summary>
/// The phases the game moves through, from menu and gameplay to store and credits.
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
