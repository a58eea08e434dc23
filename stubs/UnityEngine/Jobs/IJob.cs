// Stand-in for Unity.Jobs.IJob: the job interface the game's SpawnJob implements (nothing schedules it).
namespace Unity.Jobs
{
    public interface IJob
    {
        void Execute();
    }
}
