/*
 * Base command: Do performs the work and sets isDone, which IsDone reports.
 */
namespace TDWInput
{
    public abstract class Command
    {
        protected bool isDone;

        public bool IsDone()
        {
            return isDone;
        }

        public abstract void Do();
    }
}
