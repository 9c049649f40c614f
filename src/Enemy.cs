/// <summary>
/// Enemy with a level. When time runs out it stops its coroutines and forces the idle state and
/// animation.
/// </summary>
public class Enemy : Character {
    public int level;

    public void OnTimeOver () {
        CancelSetCharacterState ();
        _state = CharacterState.idle;
        animator.SetTrigger ("idle");
    }
}
