/*
 * Extends IComponent with raw link I/O: writing bytes, buffers, strings and commands, reading by
 * buffer, length or end marker, plus data-read timing settings.
 */
namespace ZALDEDEX.IO
{
    public interface IDevice : IComponent
    {
        string DefaultProperties { get; }
        string EOL { get; set; }

        Link Link { get; set; }
        void Write(byte @byte);
        void Write(byte[] buffer);
        void Write(string @string);
        int Read(byte[] buffer);
        string Read(int maxLength);
        string ReadTo(string EOD);
        void WriteCommand(string command);

        int GetDataDelay { get; }
        int GetDataTimeouts { get; }
        int GetDataRetries { get; }
    }
}
