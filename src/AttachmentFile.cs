/*
 * Holds one file to upload with a form post: its field name, file name, MIME type and bytes. The
 * bytes are filled by LoadFile after construction.
 */
using System.IO;


public class AttachmentFile
{      
    public string FieldName;
    public byte[] ByteArray;
    public string FileName;
    public string MimeType;

    public AttachmentFile(string fieldName, string fileName, string mimeType) {
        this.FieldName = fieldName;
        this.FileName = fileName;
        this.MimeType = mimeType;
    }
    
    /// <summary>
    /// ByteArray stays null until this runs, and is sized to the stream length.
    /// </summary>
    public void LoadFile(string filePath) {
        FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
        this.ByteArray = new byte[fileStream.Length];
        fileStream.Read(this.ByteArray, 0, this.ByteArray.Length);
        fileStream.Close();
    }
}
