/*
 * Contract for configuration records, each identified by a settable 64-bit Id.
 */
namespace Multiverse.Config
{
    //配置接口
    public interface IConfig
    {
        long Id { get; set; }
    }
}
