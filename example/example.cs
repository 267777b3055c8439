#:project ../src
#:project ../stubs/SmtpStub
#:property AppConfig=App.config
using Resource.EmailServices;
using Resource.EmailServices.Models;

SmtpStub.Start(2525, "no_reply@mailer.example", "segredo", "mail", default);
var dados = new DadosParaEnvio
{
    EmailDestinatario = "ana@example.com;bruno@example.com",
    Cco = "carla@example.com",
    Assunto = "Teste",
    Mensagem = "<h1>Oi</h1>"
};
dados.Anexos.Add(new Anexos { NomeDoArquivo = "nota.txt", Arquivo = new MemoryStream("Oi"u8.ToArray()) });
Console.WriteLine(Email.EnviarEmail(dados));
