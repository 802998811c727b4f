/*
 * Tags a failure with the update step it happened in; the message is prefixed with that step, for
 * example "UpdateStep = Download. Download installer failed".
 */
using System;

namespace Dravolia.Client.Updater.Exceptions
{
    class UpdaterException : Exception
    {
        /// <summary>
        /// Passes an empty message, giving text like "UpdateStep = Prepare. ".
        /// </summary>
        public UpdaterException(ProgressStep step) : this(step, string.Empty, null) 
        {

        }

        public UpdaterException(ProgressStep step, string message) : this(step, message, null)
        {
        }


        public UpdaterException(ProgressStep step, string message, Exception innerException) 
            : base($"UpdateStep = {step}. {message}", innerException)
        {
            this.CurrentStep = step;
        }

        public ProgressStep CurrentStep { get; }
    }
}
