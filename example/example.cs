/*
 * Sends one HTML email with a Bcc copy and a text attachment through a local SMTP stub on port
 * 2525, then prints the boolean result.
 */
#:project ../src
#:project ../stubs/SmtpStub
#:property AppConfig=App.config
using Resource.EmailServices;
using Resource.EmailServices.Models;

SmtpStub.Start(2525, "no_reply@mailer.example", "segredo", "mail", default);
var dados = new DadosParaEnvio
{
    EmailDestinatario = "ana@x.com;bruno@x.com",
    Cco = "carla@x.com",
    Assunto = "Teste",
    Mensagem = "<b>Oi</b>"
};
dados.Anexos.Add(new Anexos { NomeDoArquivo = "nota.txt", Arquivo = new MemoryStream("Oi"u8.ToArray()) });
Console.WriteLine(Email.EnviarEmail(dados));
