// Stand-in for the real SMTP server: STARTTLS, AUTH for one user, mail saved per recipient.
using System.Buffers;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using SmtpServer;
using SmtpServer.Authentication;
using SmtpServer.Protocol;
using SmtpServer.Storage;

public class SmtpStub(string user, string password, string folder) : IMessageStore, IUserAuthenticator
{
    public static Task Start(int port, string user, string password, string folder, CancellationToken token)
    {
        var cert = new CertificateRequest("CN=stub", ECDsa.Create(), HashAlgorithmName.SHA256)
            .CreateSelfSigned(DateTimeOffset.Now, DateTimeOffset.Now.AddDays(1));
        // Replaces the process-wide validation callback, so any client that consults it accepts
        // only this self-signed certificate, matched by thumbprint, instead of checking a
        // certificate chain.
        ServicePointManager.ServerCertificateValidationCallback = (_, c, _, _) => c?.GetCertHashString() == cert.Thumbprint;
        var options = new SmtpServerOptionsBuilder().Endpoint(e => e.Endpoint(new IPEndPoint(IPAddress.Loopback, port))
            .Certificate(cert).AuthenticationRequired()).Build();
        var stub = new SmtpStub(user, password, folder);
        var services = new SmtpServer.ComponentModel.ServiceProvider();
        services.Add((IMessageStore)stub);
        services.Add((IUserAuthenticator)stub);
        return new SmtpServer.SmtpServer(options, services).StartAsync(token);
    }

    public Task<bool> AuthenticateAsync(ISessionContext context, string name, string secret, CancellationToken token) =>
        Task.FromResult(name == user && secret == password);

    public Task<SmtpResponse> SaveAsync(ISessionContext context, IMessageTransaction transaction, ReadOnlySequence<byte> buffer, CancellationToken token)
    {
        foreach (var to in transaction.To)
        {
            var box = $"{folder}/{to.User}@{to.Host}";
            Directory.CreateDirectory(box);
            File.WriteAllBytes($"{box}/{Guid.NewGuid()}.eml", buffer.ToArray());
        }
        return Task.FromResult(SmtpResponse.Ok);
    }
}
