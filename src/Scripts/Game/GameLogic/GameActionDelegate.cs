/// <summary>
/// Callback receiving a GameAction once that action reports it has finished.
/// </summary>
public interface GameActionDelegate
{
    void gameActionDidFinish( GameAction action );
}
