/*
 * Carries one email's recipients, Bcc, subject, message and attachments; the attachment list
 * starts empty, ready for Add.
 */
namespace Resource.EmailServices.Models
{
    public class DadosParaEnvio
    {
        public string EmailDestinatario { get; set; }
        public string Cco { get; set; }
        public string Assunto { get; set; }
        public string Mensagem { get; set; }
        public List<Anexos> Anexos { get; set; } = new List<Anexos>();
    }
}
