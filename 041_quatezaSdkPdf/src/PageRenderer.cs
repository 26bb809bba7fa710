/*
 * Renders a PDF document's pages into per-page SignatureImage objects on one background thread and
 * reports each finished page, by 1-based number, to listeners added with AddPageRendered. Start
 * launches the loop, SetZoom, ClearAll and ClearPage change what the loop finds out of date, and
 * Stop raises a flag the loop checks before each render, then waits for the thread to end. Public
 * operations take m_operationLock then m_pageStateLock; rendering locks the page then
 * m_pageStateLock.
 */
#define TRACE

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using quateza.Sdk.Pdf;

sealed class PageRenderer
{
  private readonly object m_pageStateLock;
  private readonly object m_operationLock;

  private volatile bool m_shouldStopRendering;
  private Thread m_thread;

  private double m_zoom;

  private PdfDocument m_document;
  private SignatureImage[] m_pages;

  public delegate void PageRenderedHandler(PageRenderer sender, int page);

  private PageRenderedHandler m_pageRendered;

  /// <summary>
  /// Pages are numbered from 1 in the order given, and this array is never replaced.
  /// </summary>
  public PageRenderer(PdfDocument document, IEnumerable<PdfPageInformation> pageInformation)
  {
    SetDocument(document);

    var pages = new List<SignatureImage>();
    int index=0;
    foreach(var page in pageInformation)
    {
      index++;
      pages.Add(new SignatureImage(index,page));
    }
    SetPages(pages.ToArray());

    m_pageStateLock = new object();
    m_operationLock = new object();
    m_shouldStopRendering = false;
    m_zoom = 1.0;
  }

  public PdfDocument GetDocument()
  {
    return m_document;
  }

  private void SetDocument(PdfDocument doc)
  {
    m_document = doc;
  }

  public SignatureImage[] GetPages()
  {
    return m_pages;
  }

  private void SetPages(SignatureImage[] pages)
  {
    m_pages = pages;
  }

  /// <summary>
  /// Retries the compare-exchange until no other add or remove changed the delegate between the
  /// read and the swap.
  /// </summary>
  public void AddPageRendered(PageRenderedHandler n)
  {
    PageRenderedHandler original = m_pageRendered, expected;
    do
    {
      expected = original;
      PageRenderedHandler newValue = (PageRenderedHandler)Delegate.Combine(expected, n);
      original = System.Threading.Interlocked.CompareExchange(ref m_pageRendered, newValue, expected);
    } while(original != expected);
  }

  public void RemovePageRendered(PageRenderedHandler n)
  {
    PageRenderedHandler original = m_pageRendered, expected;
    do
    {
      expected = original;
      PageRenderedHandler newValue = (PageRenderedHandler)Delegate.Remove(expected, n);
      original = System.Threading.Interlocked.CompareExchange(ref m_pageRendered, newValue, expected);
    } while(original != expected);
  }

  public void SetZoom(double z)
  {
    Trace.WriteLine("PagePrepender::SetZoom");

    lock(m_operationLock)
    {
      lock(m_pageStateLock)
      {
        m_zoom = z;
      }
    }
  }

  enum RenderResult
  {
    Failed = 0,
    PageSetRendered = 1,
    Skipped = 2
  }

  private RenderResult RenderIfNeeded(SignatureImage page, bool lowPriority)
  {
    bool rendered;

    lock(page)
    {
      lock(m_pageStateLock)
      {
        if(m_shouldStopRendering)
        {
          return RenderResult.Failed;
        }

        // A low-priority pass renders only pages with no image, a normal pass any page not at the
        // current zoom; the render runs with m_pageStateLock held, so zoom and clear calls wait
        // for it.
        rendered = lowPriority ? !page.HasImage() : !page.MatchesScale(m_zoom);
        if(rendered == true)
        {
          page.SetImage(m_zoom, GetDocument().RenderPage(page.GetPageNumber(), page.GetPixelSize(m_zoom), true));
        }
      }
    }

    // Reading the delegate once keeps a concurrent removal from nulling it between check and call,
    // and listeners run after both locks are released.
    PageRenderedHandler pageRendered = m_pageRendered;
    if(rendered && pageRendered != null)
    {
      pageRendered(this, page.GetPageNumber());
    }

    return rendered ? RenderResult.PageSetRendered : RenderResult.Skipped;
  }
  
  /// <summary>
  /// Returns Failed as soon as the stop flag is seen, PageSetRendered if any page was rendered,
  /// otherwise Skipped; Start acts only on Failed.
  /// </summary>
  private RenderResult RenderAllPages()
  {
    RenderResult ret = RenderResult.Skipped;
    for(int i = 0; i<GetPages().Length; ++i)
    {
      RenderResult tmp = RenderIfNeeded(GetPages()[i], true);
      if(tmp == RenderResult.Failed) 
      { 
        ret = RenderResult.Failed;
        break;
      }
      else if(tmp == RenderResult.PageSetRendered) 
      {
        ret = RenderResult.PageSetRendered;
      }
    }
    return ret;
  }

  public void Start()
  {
    Trace.WriteLine("PagePrepender::Start");
    
    lock(m_operationLock)
    {
      if(m_thread != null)
      {
        return;
      }

      m_shouldStopRendering = false;
      m_thread = new Thread(() =>
      {
        Trace.WriteLine("PagePrepender::Start : new thread");

        try
        {
          // Each round fills every page lacking an image, then brings one page, in turn, to the
          // current zoom, sleeping 50 ms if it was already current; with no pages the indexing
          // throws and the catch ends the thread.
          for(int index = 0;;)
          {
            if(index >= GetPages().Length)
            {
              index=0;
            }
            RenderResult res = RenderAllPages();
            if(res == RenderResult.Failed) 
            { 
              Trace.WriteLine("PagePrepender::Start : thread finished 1"); 
              break;
            }
            SignatureImage page = GetPages()[index];
            res = RenderIfNeeded(page, false);
            if(res == RenderResult.Failed)
            {
              Trace.WriteLine("PagePrepender::Start : thread finished 1");
              break;
            }
            if(res == RenderResult.Skipped)
            {
              Thread.Sleep(50);
            }

            ++index;
          }
        }
        catch(Exception e)
        {
          Trace.WriteLine(string.Format("PagePrepender::Start : Exception = {0}.", e));
        }


        Trace.WriteLine("PagePrepender::Start : thread finished");

        // Clearing m_thread here lets Start launch a new thread.
        lock(m_pageStateLock)
        {
          m_thread = null;
        }
      }
      );
      m_thread.Start();
    }
  }

  public void ClearAll()
  {
    Trace.WriteLine("PagePrepender::Invalidate");

    lock(m_operationLock)
    {
      lock(m_pageStateLock)
      {
        foreach(SignatureImage it in GetPages())
        {
          it.ClearImage();
        }
      }
    }
  }

  public void ClearPage(int pageNumber)
  {
    Trace.WriteLine(string.Format("PagePrepender::Invalidate[page={0}]", pageNumber));

    // Page numbers are 1-based, so valid values run from 1 to the page count.
    if(pageNumber <= 0 || pageNumber > GetPages().Length)
    {
      throw new ArgumentOutOfRangeException("pageNumber is out of bounds.");
    }

    lock(m_operationLock)
    {
      lock(m_pageStateLock)
      {
        GetPages()[pageNumber-1].ClearImage();
      }
    }
  }

  public void Stop()
  {
    Trace.WriteLine("PagePrepender::Stop");

    // m_operationLock is released while waiting, so a page-rendered listener can still call SetZoom
    // or ClearPage; Stop waits only for the thread that was running when it was called.
    lock(m_operationLock)
    {
      Thread thread;
      lock(m_pageStateLock)
      {
        m_shouldStopRendering = true;
        thread = m_thread;
      }
      while(true)
      {
        Monitor.Wait(m_operationLock, 100);
        bool goBreak;
        lock(m_pageStateLock)
        {
          goBreak = thread == null || thread.IsAlive == false;
        }
        if(goBreak) break;
      }

      // Clears m_thread only if no newer thread was started while the lock was released during the
      // wait.
      if(m_thread == thread) m_thread = null;
    }
  }
}
