/*
 * Static helpers that parse XML from a byte array or a file path into an XmlDocument and save a
 * document to a path as UTF-8 text. The loaders return null instead of throwing on empty input, a
 * missing file or a parse error.
 */
using System;
using System.Xml;
using System.IO;
using System.Text;

[Serializable]
public static class XmlTool
{
    public static XmlDocument loadXml(byte[] _data)
    {
        // An empty array gives null before any reader is created.
        if (_data.Length == 0) return null;

        MemoryStream ms = new MemoryStream(_data);
        XmlReader xreader = XmlReader.Create(ms);
        XmlDocument xdoc = new XmlDocument();
        try
        {
            xdoc.Load(xreader);
        }
        catch (System.Exception e)
        {
            // Any exception during loading, not only an XML syntax error, results in null.
            return null;
        }
        return xdoc;
    }
    public static XmlDocument loadXml(string _fullpath)
    {
        // A missing file or a parse failure gives null.
        if (File.Exists(_fullpath) == false)
        {
            return null;
        }
        byte[] bytedata = File.ReadAllBytes(_fullpath);

        MemoryStream ms = new MemoryStream(bytedata);
        XmlReader xreader = XmlReader.Create(ms);
        XmlDocument xdoc = new XmlDocument();

        try
        {
            xdoc.Load(xreader);
        }
        catch (System.Exception e)
        {
            return null;
        }
        finally
        {
        }

        return xdoc;
    }

    /// <summary>
    /// Both branches overwrite the file with UTF-8 text; an existing file is deleted first.
    /// </summary>
    public static void writeXml(string _fullpath, XmlDocument xmlDoc)
    {
        if (File.Exists(_fullpath) == true)
        {
            File.Delete(_fullpath);

            using (TextWriter sw = new StreamWriter(_fullpath, false, Encoding.UTF8))
            {
                xmlDoc.Save(sw);
                sw.Close();
            }
        }
        else
        {
            TextWriter sw = new StreamWriter(_fullpath, false, Encoding.UTF8);

            if (sw != null)
            {
                xmlDoc.Save(sw);
                sw.Close();
            }
        }
    }
}
