/*
 * Rebuilds an HttpResponseMessage from the raw bytes of one HTTP/1.x reply. TryGetResponseMessage
 * reads the status line, then header lines until the blank one. It then stops if a zero
 * Content-Length was declared, or otherwise decodes a chunked body into a ByteArrayContent. Each
 * line is read byte by byte from one shared MemoryStream, so each step continues where the
 * previous one stopped. Malformed or truncated input ends in an exception rather than a false
 * result.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;

namespace Pritatro.Common.Communication.AmpRequest.Utilities
{
    public static class HttpResponseDeserializingUtil
    {
        private static readonly char[] crlf = new[] { '\r', '\n' };

        public static void TryGetResponseMessage(byte[] responseData, out HttpResponseMessage message)
        {
            var parsedMessage = new HttpResponseMessage();

            using (MemoryStream stream = new MemoryStream(responseData))
            {
                string httpVersionAndStatusCode = ReadLineFromDataAsString(stream);
                ParseResponseStatusLine(httpVersionAndStatusCode, parsedMessage);

                while (true)
                {
                    string header = ReadLineFromDataAsString(stream);
                    if (string.IsNullOrEmpty(header))
                    {
                        break;
                    }

                    ParseResponseHeader(header, parsedMessage);
                }

                if (parsedMessage.Content?.Headers?.ContentLength == 0)
                {
                    message = parsedMessage;

                    return;
                }

                // Any other reply, including one with a nonzero Content-Length, must use chunked
                // transfer encoding or this throws.
                if (parsedMessage.Headers.TransferEncodingChunked != true)
                {
                    throw new InvalidOperationException("Other than chuncked is not supported!");
                }

                var parsedContent = new List<byte>();

                while (true)
                {
                    string membLen = ReadLineFromDataAsString(stream);

                    // The CRLF that follows each chunk's data reads as an empty line and is
                    // skipped here.
                    if (string.Empty != membLen)
                    {
                        // The size line is hexadecimal, so 1a gives 26. FFFFFFFF parses as -1,
                        // which the check below rejects. A size line with an extension after a
                        // semicolon makes int.Parse throw.
                        var length = int.Parse(membLen, NumberStyles.HexNumber);
                        if (length == 0)
                        {
                            break;
                        }

                        // Rejects a size larger than the bytes left. Otherwise ReadByte would
                        // return -1 at the end, which the cast turns into 255.
                        if (length < 0 || length > stream.Length - stream.Position)
                        {
                            throw new InvalidOperationException("Chunk length exceeds the available response data.");
                        }

                        var buffer = new byte[length];
                        for(int i = 0; i < length; i++)
                        {
                            buffer[i] = (byte)stream.ReadByte();
                        }

                        parsedContent.AddRange(buffer);
                    }
                }

                parsedMessage.Content = new ByteArrayContent(parsedContent.ToArray());
            }

            message = parsedMessage;
        }

        private static byte[] ReadLineFromDataAsBytes(Stream stream)
        {
            var result = new List<byte>();
            // Stops once the last two bytes are CR then LF, or at end of stream. With an empty
            // list, LastIndexOf gives -1 against -2, so reading starts. For OK followed by CR LF,
            // the loop ends with CR at Count-2 and LF at Count-1, and the result keeps both.
            while(result.LastIndexOf((byte)crlf[0]) != result.Count - 2 || result.LastIndexOf((byte)crlf[1]) != result.Count - 1)
            {
                int value = stream.ReadByte();
                if (value < 0)
                {
                    break;
                }

                result.Add((byte)value);
            }

            return result.ToArray();
        }

        private static string ReadLineFromDataAsString (Stream stream)
        {
            var line = ReadLineFromDataAsBytes(stream);
            if (!line.Any())
            {
                // An empty read means the stream is exhausted. A reply cut short before its blank
                // line or its zero-size chunk therefore ends here with InvalidOperationException.
                throw new InvalidOperationException();
            }

            // TrimEnd removes every trailing CR and LF, so a blank line becomes an empty string,
            // which ends the header loop.
            return Encoding.UTF8.GetString(line).TrimEnd(crlf);
        }

        private static void ParseResponseStatusLine(string responseLine, HttpResponseMessage messageToBeFilled)
        {
            if (responseLine == null)
            {
                throw new ArgumentNullException(nameof(responseLine), "Failed during parsing response status line.");
            }

            // Expects three space-separated parts: HTTP/1.1 200 OK gives version 1.1, status 200
            // and reason OK. Fewer parts throw IndexOutOfRangeException.
            string[] responseLineElements = responseLine.Split(' ');
            var httpVersion = new Version(responseLineElements[0].Replace("HTTP/", string.Empty));
            var statusCode = (HttpStatusCode)int.Parse(responseLineElements[1]);
            string reasonPhrase = responseLineElements[2];

            messageToBeFilled.Version = httpVersion;
            messageToBeFilled.StatusCode = statusCode;
            messageToBeFilled.ReasonPhrase = reasonPhrase;
        }

        private static void ParseResponseHeader(string responseLine, HttpResponseMessage messageToBeFilled)
        {
            if (responseLine == null)
            {
                throw new ArgumentNullException(nameof(responseLine), "Failed during parsing response header line.");
            }

            // Splits at the first colon, so the value keeps its leading space, which int.Parse
            // below accepts. A line with no colon makes Substring throw. Header names are matched
            // case-sensitively.
            int delimeterAt = responseLine.IndexOf(":");
            string headerName = responseLine.Substring(0, delimeterAt);
            string headerValue = responseLine.Substring(delimeterAt + 1);

            switch (headerName)
            {
                case "Content-Length":
                    messageToBeFilled.Content = new ByteArrayContent(Array.Empty<byte>());
                    messageToBeFilled.Content.Headers.ContentLength = int.Parse(headerValue);
                    break;
                default:
                    messageToBeFilled.Headers.TryAddWithoutValidation(headerName, headerValue);
                    break;
            }
        }
    }
}
