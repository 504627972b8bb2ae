namespace BelbeZa.MotionBench.Foundation
{
    /// <summary>
    /// A module's controller, exported to MEF: the application controller initializes every
    /// module, runs them, and shuts them down on exit.
    /// </summary>
    public interface IModuleController
    {
        void Initialize();

        void Run();

        void Shutdown();
    }
}
