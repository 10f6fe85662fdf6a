/// <summary>
/// A state of the game that GameDirector enters and leaves.
/// </summary>
public abstract class GameStateBase
{
    public abstract EGameState GetGameState();

    public virtual void OnEnter(object param = null)
    {
    }

    public virtual void Update()
    {
    }

    public virtual void OnExit()
    {
    }
}
