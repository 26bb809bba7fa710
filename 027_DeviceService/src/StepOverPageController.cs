/*
 * Splits one tall signing image into device-sized pages that overlap by 50 rows and draws buttons,
 * annotations, a scrollbar and overlays onto each page. It then steps the device through the
 * pages. BuildPages must run first: it stores the device, rebuilds the page list and hooks the
 * button areas to the click handlers. ShowFirstPage or ShowNearestPage then sends a page to the
 * device and mirrors it in a popup window. Prev and next clicks move through ShowPage and raise
 * the page-changed callback, while confirm and cancel raise the button-clicked callback.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;

using quateza.DeviceService.DataTypes.Types;
using quateza.DeviceService.DataTypes.Types.DocView;

using quateza.Sdk.Biometric.Signature.Devices;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types;
using quateza.Sdk.Biometric.Signature.Events;
using quateza.Sdk.Biometric.Signature.Types;

internal sealed class StepOverPageController
{
    #region Member variables

    /// <summary>
    /// Each handler field holds a multicast delegate that is only replaced whole through its
    /// Add/Remove pair.
    /// </summary>
    private StepOverPageButtonClickedEventHandler _stepOverPageButtonClickedHandler = null;
    public delegate void PageRectangleHandler(object sender, Rectangle_v1 visibleDeviceArea);
    private PageRectangleHandler _stepOverPageDisplayedHandler = null;
    private DeviceStateHandler _stateChangedHandler = null;
    private ClickableAreaExtensions.ElementClickHandler _areaRenderedHandler = null;
    private ClickableAreaExtensions.SelectionClickHandler _areaRenderFailedHandler = null;
    private DeviceCommunicationErrorEvent _signingErrorHandler = null;
    private DeviceControl _device = null;
    /// <summary>
    /// _steps is stored by BuildPages and handed back unchanged with each button-click callback.
    /// _currentStep is the index of the page last sent to the device.
    /// </summary>
    private int _steps = 0;
    private int _currentStep = 0;

    /// <summary>
    /// Popup that mirrors the current page on screen.
    /// </summary>
    private readonly DeviceEventForwarder _popupForm;

    /// <summary>
    /// Pages are ordered by source offset and owned here. Their bitmaps are disposed whenever the
    /// list is rebuilt.
    /// </summary>
    private readonly List<ClickablePage> _sharedSignPadItems =
        new List<ClickablePage>();

    #endregion

    #region Constructors

    public StepOverPageController()
    {
        _popupForm = new DeviceEventForwarder(SignatureDisplayForm.Create());
        // The lambda reads _stateChangedHandler each time it fires, so subscribers added after
        // construction still receive the popup's state callbacks.
        _popupForm.AddStateHandler((device, isClosedByWindow) =>
        {
            _stateChangedHandler?.Invoke(device, isClosedByWindow);
        });
    }

    #endregion

    #region Public methods

    public void AddStepOverPageButtonClicked(StepOverPageButtonClickedEventHandler val)
    {
        // Lock-free add: combine with the current delegate and publish only if no other thread
        // swapped the field meanwhile. Otherwise it retries with the fresh value.
        StepOverPageButtonClickedEventHandler originalHandler, combinedHandler;
        do
        {
            originalHandler = _stepOverPageButtonClickedHandler;
            combinedHandler = (StepOverPageButtonClickedEventHandler)Delegate.Combine(originalHandler, val);
        } while (Interlocked.CompareExchange(ref _stepOverPageButtonClickedHandler, combinedHandler, originalHandler) != originalHandler);
    }

    public void RemoveStepOverPageButtonClicked(StepOverPageButtonClickedEventHandler val)
    {
        // Same retry loop as the add. Removing a delegate that is not subscribed leaves the list
        // as it was.
        StepOverPageButtonClickedEventHandler originalHandler, removedHandler;
        do
        {
            originalHandler = _stepOverPageButtonClickedHandler;
            removedHandler = (StepOverPageButtonClickedEventHandler)Delegate.Remove(originalHandler, val);
        } while (Interlocked.CompareExchange(ref _stepOverPageButtonClickedHandler, removedHandler, originalHandler) != originalHandler);
    }

    /// <summary>
    /// Subscribers receive the rectangle of the page shown after a successful prev or next click.
    /// </summary>
    public void AddPageChanged(PageRectangleHandler val)
    {
        PageRectangleHandler originalHandler, combinedHandler;
        do
        {
            originalHandler = _stepOverPageDisplayedHandler;
            combinedHandler = (PageRectangleHandler)Delegate.Combine(originalHandler, val);
        } while (Interlocked.CompareExchange(ref _stepOverPageDisplayedHandler, combinedHandler, originalHandler) != originalHandler);
    }

    public void RemovePageChanged(PageRectangleHandler val)
    {
        PageRectangleHandler originalHandler, removedHandler;
        do
        {
            originalHandler = _stepOverPageDisplayedHandler;
            removedHandler = (PageRectangleHandler)Delegate.Remove(originalHandler, val);
        } while (Interlocked.CompareExchange(ref _stepOverPageDisplayedHandler, removedHandler, originalHandler) != originalHandler);
    }

    /// <summary>
    /// Subscribers receive the device and close flag forwarded from the popup by the constructor's
    /// lambda.
    /// </summary>
    public void AddStateChanged(DeviceStateHandler val)
    {
        DeviceStateHandler originalHandler, combinedHandler;
        do
        {
            originalHandler = _stateChangedHandler;
            combinedHandler = (DeviceStateHandler)Delegate.Combine(originalHandler, val);
        } while (Interlocked.CompareExchange(ref _stateChangedHandler,
                                             combinedHandler, originalHandler) != originalHandler);
    }

    public void RemoveStateChanged(DeviceStateHandler val)
    {
        DeviceStateHandler originalHandler, removedHandler;
        do
        {
            originalHandler = _stateChangedHandler;
            removedHandler = (DeviceStateHandler)Delegate.Remove(originalHandler, val);
        } while (Interlocked.CompareExchange(ref _stateChangedHandler,
                                             removedHandler, originalHandler) != originalHandler);
    }

    /// <summary>
    /// This handler is passed by value to CollectClickableAreas during BuildPages, so only
    /// subscribers present at that call are used for those pages.
    /// </summary>
    public void AddAreaRendered(ClickableAreaExtensions.ElementClickHandler val)
    {
        ClickableAreaExtensions.ElementClickHandler originalHandler, combinedHandler;
        do
        {
            originalHandler = _areaRenderedHandler;
            combinedHandler = (ClickableAreaExtensions.ElementClickHandler)Delegate.Combine(originalHandler, val);
        } while (Interlocked.CompareExchange(ref _areaRenderedHandler,
                                             combinedHandler, originalHandler) != originalHandler);
    }

    public void RemoveAreaRendered(ClickableAreaExtensions.ElementClickHandler val)
    {
        ClickableAreaExtensions.ElementClickHandler originalHandler, removedHandler;
        do
        {
            originalHandler = _areaRenderedHandler;
            removedHandler = (ClickableAreaExtensions.ElementClickHandler)Delegate.Remove(originalHandler, val);
        } while (Interlocked.CompareExchange(ref _areaRenderedHandler,
                                             removedHandler, originalHandler) != originalHandler);
    }

    /// <summary>
    /// Like the rendered handler, this is captured when BuildPages runs.
    /// </summary>
    public void AddAreaRenderFailed(ClickableAreaExtensions.SelectionClickHandler val)
    {
        ClickableAreaExtensions.SelectionClickHandler originalHandler, combinedHandler;
        do
        {
            originalHandler = _areaRenderFailedHandler;
            combinedHandler = (ClickableAreaExtensions.SelectionClickHandler)Delegate.Combine(originalHandler, val);
        } while (Interlocked.CompareExchange(ref _areaRenderFailedHandler,
                                             combinedHandler, originalHandler) != originalHandler);
    }

    public void RemoveAreaRenderFailed(ClickableAreaExtensions.SelectionClickHandler val)
    {
        ClickableAreaExtensions.SelectionClickHandler originalHandler, removedHandler;
        do
        {
            originalHandler = _areaRenderFailedHandler;
            removedHandler = (ClickableAreaExtensions.SelectionClickHandler)Delegate.Remove(originalHandler, val);
        } while (Interlocked.CompareExchange(ref _areaRenderFailedHandler,
                                             removedHandler, originalHandler) != originalHandler);
    }

    /// <summary>
    /// Subscribers receive prev or next navigation failures wrapped in an ApplicationException that
    /// keeps the original error as inner exception.
    /// </summary>
    public void AddCommunicationFailed(DeviceCommunicationErrorEvent val)
    {
        DeviceCommunicationErrorEvent originalHandler, combinedHandler;
        do
        {
            originalHandler = _signingErrorHandler;
            combinedHandler = (DeviceCommunicationErrorEvent)Delegate.Combine(originalHandler, val);
        } while (Interlocked.CompareExchange(ref _signingErrorHandler,
                                             combinedHandler, originalHandler) != originalHandler);
    }

    public void RemoveCommunicationFailed(DeviceCommunicationErrorEvent val)
    {
        DeviceCommunicationErrorEvent originalHandler, removedHandler;
        do
        {
            originalHandler = _signingErrorHandler;
            removedHandler = (DeviceCommunicationErrorEvent)Delegate.Remove(originalHandler, val);
        } while (Interlocked.CompareExchange(ref _signingErrorHandler,
                                             removedHandler, originalHandler) != originalHandler);
    }

    /// <summary>
    /// Disposes each page before dropping it and resets the step to the first page.
    /// </summary>
    private void ClearSharedSignPadItems()
    {
        foreach (ClickablePage item in _sharedSignPadItems)
        {
            item.Dispose();
        }
        _sharedSignPadItems.Clear();
        _currentStep = 0;
    }

    public void ShowFirstPage()
    {
        ShowPage(0);
    }

    /// <summary>
    /// Picks the page whose nominal top is closest to yPosition, and ties keep the earlier page
    /// because only a strictly smaller difference wins. With tops 0, 430 and 860 and yPosition 700,
    /// the differences are 700, 270 and 160, so page 2 is shown. With no pages the index stays 0
    /// and ShowPage throws.
    /// </summary>
    public void ShowNearestPage(int yPosition)
    {
        var closestStepValue = 0;
        double minDiff = double.MaxValue;
        for (var i = 0; i < _sharedSignPadItems.Count; i++)
        {
            var diff = (double)Math.Abs(_sharedSignPadItems[i].pageRect.LocationFromUpperLeft.Y - yPosition);
            if (diff < minDiff)
            {
                minDiff = diff;
                closestStepValue = i;
            }
        }

        ShowPage(closestStepValue);
    }

    private void ShowPage(int step)
    {
        // Valid steps run from 0 to Count-1. Anything else, including any step when no pages
        // exist, throws before _currentStep changes.
        if (step < 0 || step > (_sharedSignPadItems.Count - 1))
        {
            throw new ApplicationException(string.Format(StringResolver.Resolve(-135335157), step));
        }

        _currentStep = step;

        var item = _sharedSignPadItems[step];
        // The device gets the page image with that page's clickable areas as an array, then the
        // popup shows the same image for that device.
        _device.PerformStartWaitingForConfirmation(item?.pageImage, item?.clickableAreas?.ToArray());

        _popupForm?.ShowDisplayImage(_device, item?.pageImage);
    }

    public void BuildPages(
        int steps,
        int currentStep,
        DeviceControl device,
        Bitmap sharedSoftPadSignPadImage,
        Bitmap paddedStepBackgroundImage,
        ClickableBitmap prevButton,
        ClickableBitmap nextButton,
        ClickableBitmap confirmButton,
        ClickableBitmap cancelButton,
        ScrollBarDefinition_v1 scrollbar,
        TextOverlay_v2 textOverlay,
        TextOverlay_v2 infoBox,
        System.Collections.Generic.IList<PositionedElement_v1> annotations)
    {
        _steps = steps;

        // The same ClickableArea objects are added to pages below, so clicking a button on any
        // page reaches these handlers.
        prevButton.GetClickableArea().AreaClicked += AreaClickedPrevPage;
        nextButton.GetClickableArea().AreaClicked += AreaClickedNextPage;
        confirmButton.GetClickableArea().AreaClicked += AreaClickedConfirmPage;
        cancelButton.GetClickableArea().AreaClicked += AreaClickedCancelPage;
        // Old pages are disposed before the device is replaced and new pages are built.
        ClearSharedSignPadItems();
        _device = device;

        var expectedImageSize = device.ExpectedImageSize;
        // Pages are cut only vertically, so the source must be exactly as wide as the device
        // image.
        if (sharedSoftPadSignPadImage.Width != expectedImageSize.Width)
        {
            throw new ApplicationException(
                string.Format(StringResolver.Resolve(-135335151),
                    sharedSoftPadSignPadImage.Width, expectedImageSize.Width));
        }

        // Each pass builds one page whose nominal top is basisPositionY, and the loop ends once
        // that top reaches the source height.
        var basisPositionY = 0;
        while (basisPositionY < sharedSoftPadSignPadImage.Height)
        {
            // The page rectangle records the nominal top, not the shifted copy offset used when a
            // page is pulled up below.
            var dataItem = new ClickablePage
            {
                clickableAreas = new List<ClickableArea>(),
                pageImage = new Bitmap(
                    expectedImageSize.Width,
                    expectedImageSize.Height),
                pageRect = new Rectangle_v1
                {
                    LocationFromUpperLeft = new Point_v1 { X = 0, Y = basisPositionY },
                    Size = new Size_v1
                    {
                        Width = expectedImageSize.Width,
                        Height = expectedImageSize.Height
                    }
                }
            };

            using (var graphics = Graphics.FromImage(dataItem.pageImage))
            {
                // Light gray shows wherever the copied strip does not cover the page, for example
                // when the source is shorter than one page.
                graphics.Clear(Color.LightGray);

                var targetPoint = new Point(0, 0);
                var copyFromPoint = new Point(0, basisPositionY);
                var safeSize = expectedImageSize;
                // A page that would run past the source bottom is pulled up so it ends at the
                // bottom, keeping full height when there is room above. With height 480, source
                // 1000 and top 860: missing is 340, the size drops to 140, the shift is min(340,
                // 860) = 340, and the copy starts at 520 with size 480. With source 300 and top 0
                // the shift is 0, leaving a 300-row strip.
                if (copyFromPoint.Y + safeSize.Height > sharedSoftPadSignPadImage.Height)
                {
                    // check if bottom over the limit
                    var missingHeight = copyFromPoint.Y + safeSize.Height - sharedSoftPadSignPadImage.Height;
                    safeSize = new Size(safeSize.Width, safeSize.Height - missingHeight);

                    // check if top is over the limit, the top is too low and we cannot show an image with the same size than necessary
                    missingHeight = Math.Min(missingHeight, basisPositionY);

                    copyFromPoint = new Point(copyFromPoint.X, copyFromPoint.Y - missingHeight);
                    safeSize = new Size(safeSize.Width, safeSize.Height + missingHeight);
                }

                // Crops the chosen strip onto a light gray bitmap of the same size and draws it at
                // the page's top left.
                using (var croppedImage = ImageHelper.RenderBitmap(
                           safeSize,
                           Color.LightGray,
                           sharedSoftPadSignPadImage,
                           new Rectangle(copyFromPoint, safeSize),
                           false))
                {
                    graphics.DrawImage(croppedImage, new Rectangle(targetPoint, safeSize));
                }
                // The step background is stretched over the whole page after the crop, so it is
                // drawn on top of the source content.
                graphics.DrawImage(paddedStepBackgroundImage, 0, 0, expectedImageSize.Width, expectedImageSize.Height);

                // draw positioned elements
                if (annotations != null)
                {
                    // Annotation bounds are the copied strip inset by one pixel on each side. Null
                    // annotations are filtered out, and the areas the helper returns become
                    // clickable on this page.
                    var boundsRect = new Rectangle(1, 1, safeSize.Width - 2, safeSize.Height - 2);
                    IEnumerable<ClickableArea> taggedElements;
                    ClickableAreaExtensions.CollectClickableAreas(
                        graphics,
                        annotations.Where(arg => { return arg != null; }),
                        out taggedElements,
                        boundsRect,
                        _areaRenderedHandler,
                        _areaRenderFailedHandler,
                        copyFromPoint,
                        sharedSoftPadSignPadImage.Size);
                    dataItem.clickableAreas.AddRange(taggedElements);
                }

                // Cancel is drawn and made clickable only when steps is less than currentStep, and
                // confirm only when steps exceeds 1.
                if (steps < currentStep)
                {
                    dataItem.clickableAreas.Add(cancelButton.GetClickableArea());
                    graphics.DrawImage(cancelButton.GetValue(), cancelButton.GetClickableArea().Area);
                }

                if (steps > 1)
                {
                    dataItem.clickableAreas.Add(confirmButton.GetClickableArea());
                    graphics.DrawImage(confirmButton.GetValue(), confirmButton.GetClickableArea().Area);
                }

                // Prev appears on every page except the first.
                if (basisPositionY > 0)
                {
                    dataItem.clickableAreas.Add(prevButton.GetClickableArea());
                    graphics.DrawImage(prevButton.GetValue(), prevButton.GetClickableArea().Area);
                }

                // Next appears while the copied strip ends above the source bottom, so in the
                // example above the page copied from 520 gets none.
                if (copyFromPoint.Y + safeSize.Height < sharedSoftPadSignPadImage.Height)
                {
                    dataItem.clickableAreas.Add(nextButton.GetClickableArea());
                    graphics.DrawImage(nextButton.GetValue(), nextButton.GetClickableArea().Area);
                }

                // The scrollbar receives the source height and the first and end rows this page
                // actually copies.
                scrollbar.FillScrollBar(graphics, sharedSoftPadSignPadImage.Height, copyFromPoint.Y, copyFromPoint.Y + safeSize.Height);

                // The text overlay is always drawn, while the info box is optional.
                textOverlay.Draw(graphics);

                infoBox?.Draw(graphics);
            }

            _sharedSignPadItems.Add(dataItem);

            // Steps by device height minus 50, so pages share 50 rows. For example, height 480
            // gives tops 0, 430 and 860 for a 1000-row source.
            basisPositionY += expectedImageSize.Height - 50;
        }
    }

    public void ShowDisplay(DeviceControl device, Point location)
    {
        // Shows the popup for this device at the location with its close button enabled.
        _popupForm?.ReportPenPosition(location, true, device);
    }

    public void SetDisplayImage(DeviceControl device, Bitmap image)
    {
        _popupForm?.ShowDisplayImage(device, image);
    }

    public void HideDisplay(DeviceControl device)
    {
        // Hides the popup for this device, reporting that the window did not close it.
        _popupForm?.SetDeviceActive(device, false);
    }
    #endregion

    #region Private functions

    private void AreaClickedPrevPage(object sender, ClickableArea e)
    {
        try
        {
            // On the first page ShowPage throws, so the error callback fires instead of the
            // page-changed one.
            ShowPage(_currentStep - 1);

            _stepOverPageDisplayedHandler?.Invoke(sender, _sharedSignPadItems[_currentStep].pageRect);
        }
        catch (Exception exc)
        {
            _signingErrorHandler?.Invoke(sender, new ApplicationException(StringResolver.Resolve(-135335722), exc));
        }
    }

    private void AreaClickedNextPage(object sender, ClickableArea e)
    {
        try
        {
            // On the last page ShowPage throws and the step stays unchanged.
            ShowPage(_currentStep + 1);

            _stepOverPageDisplayedHandler?.Invoke(sender, _sharedSignPadItems[_currentStep].pageRect);
        }
        catch (Exception exc)
        {
            _signingErrorHandler?.Invoke(sender, new ApplicationException(StringResolver.Resolve(-135335797), exc));
        }
    }

    private void AreaClickedConfirmPage(object sender, ClickableArea e)
    {
        // Confirm reports StartSigning with the step count stored by BuildPages.
        _stepOverPageButtonClickedHandler?.Invoke(
                              sender,
                              StepOverButtons.StartSigning,
                              _steps);
    }

    private void AreaClickedCancelPage(object sender, ClickableArea e)
    {
        // Cancel reports None with the same stored step count.
        _stepOverPageButtonClickedHandler?.Invoke(
                              sender,
                              StepOverButtons.None,
                              _steps);
    }
    #endregion
}
