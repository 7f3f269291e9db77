/*
 * Loads one email by id from the server's email store and wraps it as a new-email event argument.
 * Direction and the known flag come from the email's first news item, and the binary file path is
 * copied onto the result.
 */
using System;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Framework.Email.Action.EventArgs;
using PELDEBEX.Library.FormLibrary;
using PELDEBEX.ServerCluster.Email;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.Client.Search.Main
{
    public class DownloadWorker : AsyncWorker<Guid, NewEmailEventArgs>
    {
        private IEmailDB emailDB;
        
        protected override NewEmailEventArgs _Run(Guid args)
        {
            emailDB = ServerProvider.Server.EmailDB;
            EmailLong singleMail = emailDB.Read(args, true, false);
            // With no news items the event defaults to Incoming and known. Otherwise both values
            // come only from item 0, and any later items are ignored.
            return new NewEmailEventArgs(singleMail.ItemNews.Count == 0 ? ItemDirection.Incoming : singleMail.ItemNews[0].Direction,
                                         singleMail.ItemNews.Count == 0 || singleMail.ItemNews[0].IsKnown, singleMail.Email, true,
                                         DateTime.MinValue)
            {
                BinaryFilePath = singleMail.BinaryFilePath
            };
        }
    }
}
