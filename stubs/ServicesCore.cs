// Stand-in for the marker interface of Unity Services Core, which is not served here.
namespace Unity.Services.Core.Internal
{
    public interface IServiceComponent
    {
    }
}
