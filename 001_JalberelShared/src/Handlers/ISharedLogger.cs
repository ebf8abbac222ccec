using System;

namespace Jalberel.Shared.Handlers
{
    /// <summary>
    /// Logging interface to be used in shared project to decouple it from the console/azure logger
    /// </summary>
    public interface ISharedLogger
    {
        /// <summary>
        /// This lets shared code log without depending on any particular sink; implementations
        /// decide where the output goes.
        /// </summary>
        void Debug(string message);
        void Info(string message);
        void Warning(string message);
        void Error(string message);
        /// <summary>
        /// Exceptions have their own entry point, so the full exception object is kept rather than
        /// just its message.
        /// </summary>
        void Exception(Exception e);
    }
}
