/*
 * Exposes the current environment name, which only code in this assembly can set.
 */
using Unity.Services.Core.Internal;

namespace Unity.Services.Core.Environments.Internal
{
    class Environments : IEnvironments, IServiceComponent
    {
        public string Current { get; internal set; }
    }
}
