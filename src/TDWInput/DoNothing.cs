/*
 * A command with no effect that reports done at once.
 */
namespace TDWInput {
  public class DoNothing : Command {
    public override void Do()
    {
      isDone = true;
    }
  }
}
