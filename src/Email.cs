/*
 * Builds and sends one HTML email over SMTP with TLS from a DadosParaEnvio. The sender and
 * credentials come from app settings, recipients and blind copies are split on semicolons, and
 * attachments come from Anexos items carrying a stream and a file name. The method either returns
 * true after sending or throws.
 */
using System.Net.Mail;
using Resource.EmailServices.Models;
using System;
using System.Configuration;

namespace Resource.EmailServices
{
    public class Email
    {
        public static bool EnviarEmail(DadosParaEnvio dados)
        {
            // Sets the process-wide protocol list before connecting, so later connections
            // elsewhere in the process also use it.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls
                                                              | System.Net.SecurityProtocolType.Tls11
                                                              | System.Net.SecurityProtocolType.Tls12;
            var fromAddress = "no_reply@mailer.example";
            var senha = ConfigurationSettings.AppSettings["MAILPASSWORD"];

            var remetente = ConfigurationSettings.AppSettings["MAILREMETENTE"];
            // A missing or blank MAILREMETENTE falls back to the fixed address, which then serves
            // as both login user and From address.
            remetente = (string.IsNullOrWhiteSpace(remetente)) ? fromAddress : remetente;
            
            var smtp = new SmtpClient
            {
                Host = ConfigurationSettings.AppSettings["MAILHOST"] ?? "smtp.office365.com",
                Port = int.Parse(ConfigurationSettings.AppSettings["MAILPORT"] ?? "587"),
                UseDefaultCredentials = false,
                Credentials = new System.Net.NetworkCredential(remetente, senha),
                EnableSsl = true
            };

            var from = new MailAddress(remetente, "");


            // Blank entries from doubled or trailing semicolons, as in "a@x;;b@x;", are skipped
            // below; a malformed address throws from MailAddress outside the try.
            var emails = dados.EmailDestinatario.Split(';');

            var message = new MailMessage { From = from };
            foreach (var email in emails)
            {
                if (!string.IsNullOrWhiteSpace(email))
                {
                    message.To.Add(new MailAddress(email, ""));
                }
            }

            if (!string.IsNullOrWhiteSpace(dados.Cco))
            {
                foreach (var email in dados.Cco.Split(';'))
                {
                    if (!string.IsNullOrWhiteSpace(email))
                    {
                        var bcc = new MailAddress(email);
                        message.Bcc.Add(bcc);
                    }
                }
            }

            message.IsBodyHtml = true;
            message.Subject = dados.Assunto;
            message.Body = dados.Mensagem;

            Attachment attachment = null;
            foreach (var item in dados.Anexos)
            {
                attachment = null;

                // Items lacking a stream or name are skipped silently; valid ones are sent as
                // generic binary content.
                if ((item.Arquivo != null) && (!string.IsNullOrWhiteSpace(item.NomeDoArquivo)))
                {
                    attachment = new Attachment(item.Arquivo, item.NomeDoArquivo, "application/octet-stream");
                }

                if (attachment != null)
                {
                    message.Attachments.Add(attachment);
                }
            }

            try
            {
                smtp.Send(message);
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception caught in CreateMessageWithAttachment(): {0}",
                    ex.ToString());
                // Send failures are printed and rethrown as ArgumentException carrying the full
                // exception text, so callers never receive false.
                throw new ArgumentException(ex.ToString());
            }
        }
    }
}
