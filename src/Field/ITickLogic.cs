/// <summary>
/// A single step that FieldService runs on each of its roughly one-second ticks.
/// </summary>
public interface ITickLogic
{
    void Tick();
}
