/*
 * Tests the sender against a local SMTP stub; each test starts the stub with its own password and
 * a fresh temporary folder, then reads the saved messages. Dispose cancels the stub and waits for
 * it, freeing port 2525 for the next test.
 */
using Resource.EmailServices;
using Resource.EmailServices.Models;
using Xunit;

public class EmailTests : IDisposable
{
    readonly string folder = Directory.CreateTempSubdirectory().FullName;
    readonly CancellationTokenSource stop = new();
    Task server;

    void Start(string password) => server = SmtpStub.Start(2525, "no_reply@mailer.example", password, folder, stop.Token);

    public void Dispose()
    {
        stop.Cancel();
        server.Wait();
    }

    [Fact]
    public void EnviarEmailDeliversToEachRecipientAndBlindCopy()
    {
        Start("segredo");
        var dados = new DadosParaEnvio { EmailDestinatario = "a@x.com; ;b@x.com;", Cco = "c@x.com", Mensagem = "<b>Oi</b>" };
        dados.Anexos.Add(new Anexos { NomeDoArquivo = "a.txt", Arquivo = new MemoryStream() });
        dados.Anexos.Add(new Anexos { NomeDoArquivo = " ", Arquivo = new MemoryStream() });

        Assert.True(Email.EnviarEmail(dados));
        foreach (var box in new[] { "a@x.com", "b@x.com", "c@x.com" })
        {
            var eml = File.ReadAllText(Directory.GetFiles(Path.Combine(folder, box)).Single());
            Assert.Contains("From: no_reply@mailer.example", eml);
            Assert.Contains("To: a@x.com, b@x.com", eml);
            Assert.DoesNotContain("c@x.com", eml);
            Assert.Contains("Content-Type: text/html", eml);
            // Two pieces means exactly one attachment part, so the attachment named by a single
            // space must be skipped.
            Assert.Equal(2, eml.Split("Content-Disposition: attachment").Length);
        }
    }

    [Fact]
    public void EnviarEmailThrowsArgumentExceptionWhenLoginIsRefused()
    {
        // This password differs from the one the first test succeeds with, so the stub refuses the
        // login.
        Start("outra");
        var ex = Assert.Throws<ArgumentException>(() => Email.EnviarEmail(new DadosParaEnvio { EmailDestinatario = "a@x.com" }));
        Assert.Contains("not authenticated", ex.Message);
    }
}
