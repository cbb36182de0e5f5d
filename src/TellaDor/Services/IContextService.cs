/*
 * Empty context service interface and its one implementation, bound by SimulatorInstaller.
 */
namespace TellaDor.Services
{
    public interface IContextService
    {
    }

    public class ContextService : IContextService
    {
    }
}
