/*
 * An empty configuration interface and its one implementation, which SimulatorInstaller binds.
 */
namespace TellaDor.Configuration
{
    public interface IConfiguration
    {
    }

    public class SimulatorConfiguration : IConfiguration
    {
    }
}
