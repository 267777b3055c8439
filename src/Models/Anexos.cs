/*
 * Holds one attachment's file name and content stream for sending.
 */
using System.IO;

namespace Resource.EmailServices.Models
{
    public class Anexos
    {
        public string NomeDoArquivo { get; set; }
        public Stream Arquivo { get; set; }
    }
}
