/// <summary>
/// Sound names, in the order of the Game scene's AudioSource children.
/// </summary>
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
