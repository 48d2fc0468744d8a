/*
 * A component that exposes a single parameterless Start entry point.
 */
namespace ElveDex.Common.IoC
{
    public interface IStartable
    {
        void Start();
    }
}
