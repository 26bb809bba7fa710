/*
 * Holds one PDFNet file specification and two integer indexes behind plain get/set methods for
 * IFileSpecProvider. Nothing is validated, so until a setter runs the getters return null and 0.
 */
using pdftron.PDF;

internal sealed class FileSpecEntry : IFileSpecProvider
{
    private pdftron.PDF.FileSpec fileSpec;
    public pdftron.PDF.FileSpec GetFileSpec()
    {
        return fileSpec;
    }

    public void SetFileSpec(pdftron.PDF.FileSpec fileSpec)
    {
        this.fileSpec = fileSpec;
    }

    private int pageIndex;
    public int GetPageIndex()
    {
        return pageIndex;
    }

    public void SetPageIndex(int pageIndex)
    {
        this.pageIndex = pageIndex;
    }

    private int secondIndex;
    public int GetSecondIndex()
    {
        return secondIndex;
    }

    public void SetSecondIndex(int secondIndex)
    {
        this.secondIndex = secondIndex;
    }
}
