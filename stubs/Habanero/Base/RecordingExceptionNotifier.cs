// Stand-in for Habanero (Chillisoft), written from what FireStarter Modeller calls; not Habanero's own code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Habanero.Base
{
    /// <summary>An exception notifier that shows nothing: it records the exceptions it is given.</summary>
    public class RecordingExceptionNotifier : IExceptionNotifier
    {
        private readonly List<Exception> _exceptions = new List<Exception>();

        public void Notify(Exception ex, string furtherMessage, string title) { _exceptions.Add(ex); }

        /// <summary>Throws the first recorded exception again, if there is one.</summary>
        public void RethrowRecordedException()
        {
            var exception = _exceptions.FirstOrDefault();
            if (exception != null) throw new Exceptions.HabaneroApplicationException(exception.Message, exception);
        }
    }
}
