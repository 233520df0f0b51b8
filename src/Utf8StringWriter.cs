/*
 * Reports UTF-8 as its encoding, in place of StringWriter's UTF-16 default.
 */
using System.IO;
using System.Text;
 
 
public class Utf8StringWriter : StringWriter
{
    override public Encoding Encoding
    {
        get { return Encoding.UTF8; }
    }
}
