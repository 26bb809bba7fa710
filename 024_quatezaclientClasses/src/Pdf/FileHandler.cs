/*
 * Keeps a PDF open on disk, its bytes in memory and a lazily parsed summary of those bytes in step
 * with each other. SetFile releases any earlier file and opens the new one through LockFile, which
 * tries exclusive read-write access and falls back to read-only. It then copies the file content
 * into the buffer and clears the cached parse. Setting Data replaces the buffer, marks it as
 * changed and clears the cache; WriteBytesToFile then writes a changed buffer back through the
 * stream that is still open. lockObject guards the buffer swap and the cached parse, and the
 * stored password, or an empty string, goes to every PdfDocument built from the buffer.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using quateza.Sdk.Pdf;

namespace quateza.client.Classes.Pdf
{
    public class FileHandler
    {
        /// <summary>
        /// Static logger shared by all instances; this class writes only Debug and Warn messages to
        /// it.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger("PDF-HANDLER");

        /// <summary>
        /// Outcome of probing a file. None means no access yet, or the file vanished. Read means
        /// only a read stream or the read-only attribute applies. ReadWrite means an exclusive
        /// writable stream. FileUsedByAnotherPerson means opening failed with an I/O error or
        /// access denial.
        /// </summary>
        public enum Permissions
        {
            None = 0,
            Read = 1,
            ReadWrite = 2,
            FileUsedByAnotherPerson = 3
        }

        /// <summary>
        /// Enthät die des PDF-Dokuments
        /// </summary>
        private byte[] mByteData;

        /// <summary>
        /// Zeigt die Änderungen von mByteData an
        /// </summary>
        private bool mHasDataUpdates;

        /// <summary>
        /// Der von STOSS geöffnete File-Stream
        /// </summary>
        private FileStream mFileStream;

        /// <summary>
        /// Das extrahierte PDF-Dokument
        /// </summary>
        private ParsePdfResult mParsePdfResult;
        
        /// <summary>
        /// wird beim PDF-Dokument-Zugriff gelockt
        /// </summary>
        private readonly object lockObject = new object();

        /// <summary>
        /// Password, if any, of Pdf file.
        /// </summary>
        private string mPassword;

        /// <summary>
        /// True if pdf password is set.
        /// </summary>
        private bool mPdfPasswordSet = false;
        /// <summary>
        /// Only SetPassword and ResetPassword change this flag.
        /// </summary>
        public bool PdfPasswordSet
        {
            get { return mPdfPasswordSet; }
        }

        /// <summary>
        /// set the pdf password
        /// </summary>
        /// <param name="value"></param>
        private void SetPdfPasswordSet(bool value)
        {
            mPdfPasswordSet = value;
        }

        public void ResetPassword()
        {
            SetPdfPasswordSet(false);
            mPassword = null;
        }


        /// <summary>
        /// Also raises PdfPasswordSet. The password takes effect the next time a PdfDocument is
        /// built, but this call does not clear an already cached ParsePdfResult.
        /// </summary>
        public void SetPassword(string password)
        {
            mPassword = password;
            SetPdfPasswordSet(true); // <- bool so dass bei öffnung des dokuments geprueft wird ob benutzt kommt
        }

        /// <summary>
        /// Returns an empty string when no password is stored, so callers never pass null into
        /// PdfDocument.
        /// </summary>
        public string GetPassword()
        {
            return mPassword ?? "";
        }

        /// <summary>
        /// Compares the new bytes with the current buffer one by one. Null on either side counts as
        /// not equal, so assigning null to Data always counts as a change. Example: buffers of
        /// length 3 and 4 differ at the length check, before any loop runs.
        /// </summary>
        public bool IsEqualToData(byte[] data)
        {
            if (mByteData == null || data == null)
            {
                return false;
            }
            if (mByteData.Length != data.Length)
            {
                return false;
            }
            for (int i = 0; i < mByteData.Length; i++)
            {
                if (mByteData[i] != data[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Der Inhalt des PDFs
        /// </summary>
        public byte[] Data
        {
            get
            {
                return mByteData;
            }

            // Only a real content change clears the cached parse and sets mHasDataUpdates.
            // Assigning the same bytes again leaves both untouched, so WriteBytesToFile will not
            // rewrite the file. The array is stored by reference, so later edits to the caller's
            // array change the buffer without raising the flag.
            set
            {
                lock (lockObject)
                {
                    if (!IsEqualToData(value))
                    {
                        mByteData = value;
                        
                        // Set to null so next time PDF is accessed a new instance will be created!!
                        // IMPORTANTE: new instance must be created everytime PDF document to be viewed changes! see also FormFieldsParser
                        mParsePdfResult = null;

                        mHasDataUpdates = true;

                        log.Debug("PDF loaded (setting Data property)");
                    }
                }
            }
        }

        /// <summary>
        /// Das Ergebnis der PDF-Analyse
        /// </summary>
        public ParsePdfResult ParsePdfResult
        {
            // Built once per buffer under lockObject, so concurrent callers wait for a single
            // parse and then share its result. The Data setter and SetFile set the cache back to
            // null, which forces a new parse against the current bytes and password.
            get
            {
                lock (lockObject)
                {
                    if (mParsePdfResult == null)
                    {
                        // The document is disposed as soon as the four values have been copied
                        // out.
                        using (PdfDocument pdfDocument = new PdfDocument(this.Data, GetPassword()))
                        {
                            mParsePdfResult = new ParsePdfResult
                            {
                                SignedWithAdobe = pdfDocument.IsSignedWithAdobe(),
                                SignedWithQuatezaSeal = pdfDocument.IsSignedWithSeal(),
                                PageSizes = pdfDocument.GetPageSizes(),
                                Forms = pdfDocument.GetFormFields()
                            };
                        }
                    }

                    return mParsePdfResult;
                }
            }
        }

        /// <summary>
        /// Der Pfad zur PDF-Datei
        /// </summary>
        private string mFileName;
        public string FileName
        {
            get
            {
                return mFileName;
            }
        }

        /// <summary>
        /// setzt den Pfad
        /// </summary>
        /// <param name="value"></param>
        private void SetFileName(string value)
        {
            mFileName = value;
        }

        /// <summary>
        /// Die Zugriffsmöglichkeiten von STOSS
        /// </summary>
        private Permissions mFilePermissions;
        public Permissions FilePermissions
        {
            get
            {
                return mFilePermissions;
            }
        }

        /// <summary>
        /// setzt die Berechtigungen für STOSS
        /// </summary>
        /// <param name="value"></param>
        private void SetFilePermissions(Permissions value)
        {
            mFilePermissions = value;
        }

        /// <summary>
        /// setzt den Dateinamen und öffnet den Datastream
        /// </summary>
        /// <param name="fileName"></param>
        public void SetFile(string fileName)
        {
            // Allows up to four attempts. retry drops to 3, 2, 1 and 0 on successive passes, and a
            // failure on the fourth pass rethrows, so there are at most three 250 ms pauses.
            int retry = 4;
            while (true)
            {
                retry--;
                try
                {
                    // Releases the previous file before the name changes, so UnlockFile's in-use
                    // probe still checks the old path.
                    UnlockFile();
                    SetFileName(fileName);

                    // With a null name only the stream is released. The buffer and the cache keep
                    // their old content, while mHasDataUpdates is still reset below.
                    if (FileName != null)
                    {
                        LockFile();

                        // Read-only access is accepted here. Only no access or a sharing failure
                        // aborts this attempt and leads to a retry.
                        if ((FilePermissions == Permissions.FileUsedByAnotherPerson) || (FilePermissions == Permissions.None))
                        {
                            throw new IOException("Datei wird von einem anderen Benutzer genutzt!");
                        }

                        // Reads straight into the field rather than through Data, so no change
                        // flag is set and the buffer matches the file on disk. The stream is
                        // rewound afterwards so that WriteBytesToFile starts at the beginning.
                        this.mByteData = new byte[this.mFileStream.Length];
                        this.mFileStream.Position = 0;
                        this.mFileStream.Read(this.mByteData, 0, this.mByteData.Length);
                        this.mFileStream.Position = 0;
                        lock (lockObject)
                        {
                            mParsePdfResult = null;
                        }
                    }
                    // Also reached with a null name; a freshly loaded file counts as unchanged.
                    mHasDataUpdates = false;
                }
                catch
                {
                    if (retry <= 0)
                    {
                        throw;
                    }
                    Thread.Sleep(250);
                    continue;
                }
                break;
            }
        }

        /// <summary>
        /// Does nothing while a stream is open, so a second call keeps the existing handle and
        /// permission. Otherwise a missing file throws FileNotFoundException before any open is
        /// tried. Permissions starts at None and ends at whatever the open attempts reached.
        /// </summary>
        public void LockFile()
        {
            if (this.mFileStream != null)
            {
                return;
            }
            SetFilePermissions(Permissions.None);
            CheckFileExists(FileName);
            try
            {
                // FileShare.None keeps other processes from opening the file while this handle
                // lives.
                this.mFileStream = File.Open(this.FileName, FileMode.Open, FileAccess.ReadWrite, FileShare.None);

                if ((!this.mFileStream.CanWrite) || (!this.mFileStream.CanRead))
                {
                    this.mFileStream.Close();
                    this.mFileStream = null;
                    // Thrown inside the try, so the general catch below turns it into the
                    // read-only fallback instead of leaving the method.
                    throw new ApplicationException("Ungenügender Dateizugriff!");
                }
                this.mFileStream.Flush();
                SetFilePermissions(Permissions.ReadWrite);
            }
            catch (System.IO.FileNotFoundException)
            {
                // thrown by FileStream Open because file no longer exists!
                throw;
            }
            catch (System.IO.IOException)
            {
                // used by another person?
                SetFilePermissions(Permissions.FileUsedByAnotherPerson);
            }
            catch (Exception)
            {
                // uncatched exception?!
                try
                {
                    // Fallback for failures that are not I/O errors, such as access denial.
                    // File.OpenRead's default sharing still lets other processes read the file.
                    this.mFileStream = File.OpenRead(FileName);
                    if (!this.mFileStream.CanRead)
                    {
                        SetFilePermissions(Permissions.FileUsedByAnotherPerson);
                        return;
                    }
                    this.mFileStream.Flush();
                    SetFilePermissions(Permissions.Read);
                }
                catch (System.IO.FileNotFoundException)
                {
                    // thrown by FileStream OpenRead because file no longer exists!
                    throw;
                }
                catch (UnauthorizedAccessException)
                {
                    // Denied or locked read access also counts as FileUsedByAnotherPerson, which
                    // makes SetFile retry and, after four attempts, throw.
                    SetFilePermissions(Permissions.FileUsedByAnotherPerson);
                }
                catch (IOException)
                {
                    SetFilePermissions(Permissions.FileUsedByAnotherPerson);
                }
            }
        }

        /// <summary>
        /// Schließt den Datei-Aufruf
        /// </summary>
        public void UnlockFile()
        {
            // Closing releases the exclusive handle. Afterwards DetectFilePermissions polls the
            // path up to 10 times with 50 ms pauses, about half a second at most, until it stops
            // reporting a sharing failure. The method does not report whether that wait ran out.
            if (this.mFileStream != null)
            {
                this.mFileStream.Flush();
                this.mFileStream.Close();
                this.mFileStream = null;

                log.Debug("PDF file released (UnlockFile)");

                // ARGH! Sometimes the file is still in use!
                for (int i = 0; i < 10 && DetectFilePermissions(FileName) == Permissions.FileUsedByAnotherPerson; i++)
                {
                    log.Debug("PDF file STILL IN USE?!? ...retrying");

                    Thread.Sleep(50);
                }
            }
        }
        
        /// <summary>
        /// Schreibt den Inhalt des PDFs in die Zieldatei
        /// </summary>
        public void CopyTo(string destination)
        {
            // Full paths are compared after ToLower, so two paths that differ only in letter case
            // count as the same file and nothing is written. The in-memory buffer is what gets
            // written, so unsaved edits reach the copy while the source file stays as it was.
            if (new FileInfo(destination).FullName.ToLower() == new FileInfo(this.FileName).FullName.ToLower())
            {
                // source and destination are egual; no need to copy
                return;
            }
            File.WriteAllBytes(destination, this.Data);
        }

        /// <summary>
        /// Persistiert die Änderungen im Buffer-Array in den Dokumenten-Stream
        /// </summary>
        public void WriteBytesToFile()
        {
            // Writes only when the buffer was changed through Data. The stream opened by LockFile
            // must still be open, and a file that no longer exists at FileName raises
            // FileNotFoundException.
            if (this.mHasDataUpdates)
            {
                CheckFileExists(FileName);
                this.mFileStream.Position = 0;
                // SetLength before the write makes the file exactly as long as the buffer, so
                // shorter new content leaves no old bytes at the end. Example: a 10000-byte file
                // overwritten with 8000 bytes ends at 8000 bytes.
                this.mFileStream.SetLength(this.Data.Length);
                this.mFileStream.Write(this.Data, 0, this.Data.Length);
                this.mFileStream.Flush();
                this.mFileStream.Position = 0;

                log.Debug("PDF written to file: " + FileName);
            }
            // Cleared on both paths, so a second call without new Data writes nothing.
            mHasDataUpdates = false;
        }

        /// <summary>
        /// Reads signature fields from the in-memory buffer, not from disk. PositionPage is
        /// 1-based, so one is subtracted to index the page list. Both corners are clamped to their
        /// page, and a field whose clamped box lacks positive width and height is logged and
        /// dropped.
        /// </summary>
        public ParsedSignatureField[] ReadSigFieldsFromFile()
        {
            using (PdfDocument pdfDocument = new PdfDocument(this.Data, GetPassword()))
            {
                List<PdfPageInformation> pageInformation = pdfDocument.GetPageSizes();
                ParsedSignatureField[] sigFields = pdfDocument.FindAllSignatureFields();

                List<ParsedSignatureField> validSigFields = new List<ParsedSignatureField>();
                foreach (ParsedSignatureField sigField in sigFields)
                {
                    PdfPageInformation page = pageInformation[sigField.PositionPage - 1];
                    sigField.PositionLowerLeft = ValidateCoordinateWithinPage(page.PageSizeInPoints, sigField.PositionLowerLeft);
                    sigField.PositionUpperRight = ValidateCoordinateWithinPage(page.PageSizeInPoints, sigField.PositionUpperRight);

                    // Example on a 595×842 page: LowerLeft (600, 100) and UpperRight (700, 150)
                    // both clamp to x = 595. UpperRight.X is then not greater than LowerLeft.X, so
                    // the field is skipped.
                    if ((sigField.PositionUpperRight.X <= sigField.PositionLowerLeft.X) ||
                        (sigField.PositionUpperRight.Y <= sigField.PositionLowerLeft.Y))
                    {
                        log.Warn("Ignoring invalid signature field");
                        continue;
                    }

                    validSigFields.Add(sigField);
                }
                return validSigFields.ToArray();
            }
        }

        /// <summary>
        /// Clamps each axis on its own into the page box, x from 0 to width and y from 0 to height.
        /// Example: (-5, 900) on a 595×842 page becomes (0, 842).
        /// </summary>
        private quateza.Sdk.Utilities.Types.PointD ValidateCoordinateWithinPage(quateza.Sdk.Utilities.Types.SizeD pageSizeInPoints, quateza.Sdk.Utilities.Types.PointD coordinate)
        {
            double x = coordinate.X;
            double y = coordinate.Y;

            if (x < 0)
            {
                x = 0;
            }
            if (y < 0)
            {
                y = 0;
            }
            if (x > pageSizeInPoints.Width)
            {
                x = pageSizeInPoints.Width;
            }
            if (y > pageSizeInPoints.Height)
            {
                y = pageSizeInPoints.Height;
            }
            return new quateza.Sdk.Utilities.Types.PointD(x, y);
        }

        /// <summary>
        /// Scans SignatureField1, SignatureField2 and upward, keeping names the document does not
        /// yet contain until count names are found. Example: count 2 with SignatureField1 and
        /// SignatureField3 present yields SignatureField2 and SignatureField4. Nothing here adds
        /// the names to Data, so a repeated call before they are used returns the same names.
        /// </summary>
        public string[] GenerateFieldNames(int count)
        {
            // A zero or negative count returns an empty array without opening the document.
            if (count <= 0)
            {
                return new string[0];
            }

            List<string> newFieldNames = new List<string>();

            using (PdfDocument document = new PdfDocument(this.Data, GetPassword()))
            {
                for (int i = 1; i < Int32.MaxValue; i++)
                {
                    string fieldName = "SignatureField" + i.ToString(CultureInfo.InvariantCulture);
                    if (!document.FieldNameExists(fieldName))
                    {
                        newFieldNames.Add(fieldName);
                        if (newFieldNames.Count >= count)
                        {
                            return newFieldNames.ToArray();
                        }
                    }
                }
            }
            // kann nie vorkommen
            throw new ApplicationException("FileHandler.GenerateFieldNames: never here");
        }

        /// <summary>
        /// Prüft die Existent der Datei
        /// </summary>
        /// <param name="path"></param>
        private static void CheckFileExists(string path)
        {
            // Null, empty and nonexistent paths all raise FileNotFoundException.
            if (String.IsNullOrEmpty(path) || !File.Exists(path))
            {
                throw new System.IO.FileNotFoundException("PDF-Datei kann nicht gelesen werden!", "Prüfen sie den Dateinamen!");
            }
        }

        /// <summary>
        /// Prüft die Rechte zum Lesen der Datei
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private static bool FileReadAccessAvailable(string path)
        {
            // Returns true only if the file can be opened for reading right now. Denial and I/O
            // errors give false; other exceptions reach the caller.
            try
            {
                using (FileStream fs = File.OpenRead(path))
                {
                    return fs.CanRead;
                }
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            catch (IOException) // Datei benutzt..
            {
                return false;
            }
        }

        /// <summary>
        /// Prüft die Berechtigung der PDF-Datei
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private static Permissions DetectFilePermissions(string path)
        {
            // The read-only attribute is checked first; only after that does a trial write open
            // decide. The trial stream is closed again at once without writing any data.
            FileInfo info = new FileInfo(path);
            if (info.IsReadOnly)
            {
                return Permissions.Read;
            }

            try
            {
                FileStream fs = File.OpenWrite(path);
                fs.Flush();
                fs.Close();
            }
            catch (System.IO.FileNotFoundException)
            {
                // thrown by FileStream OpenWrite because file no longer exists!
                return Permissions.None;
            }
            catch (IOException)
            {
                // say: used by another person, see: http://stackoverflow.com/a/21705008/661584
                return Permissions.FileUsedByAnotherPerson;
            }
            catch (Exception)
            {
                //Die Datei könnte (z.B. in Word) geöffnet sein.
                //Natürlich kann Stoss trotzdem lesen...
                if (FileReadAccessAvailable(path))
                {
                    // When the write probe fails with something other than an I/O error, such as
                    // access denial, the result is Read if a read open works. If the read open
                    // also fails, control falls through to the final ReadWrite.
                    return Permissions.Read;
                }
            }
            // Reached when the write probe opened and closed without error.
            return Permissions.ReadWrite;
        }
    }
}
