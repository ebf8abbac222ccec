/*
 * Implements ISharedLogger with methods that discard every message and exception, so code that
 * needs a logger can run with no output.
 */
using System;

namespace Jalberel.Shared.Handlers {

    public class MockedSharedLogger : ISharedLogger {

        public void Debug(string message) {
        }
        public void Info(string message) {
        }
        public void Warning(string message) {
        }
        public void Error(string message) {
        }
        public void Exception(Exception e) {
        }
    }
}
