/*
 * Converts documents to PDF bytes with the PDFTron SDK, off the calling thread and under a
 * timeout. Each method checks the Pdf component of the SDK license, runs its work inside a started
 * Task, and reports the outcome through a TaskCompletionSource. AwaitConversion polls a
 * DocumentConversion that is already set up, while AwaitDirectConversion picks a Convert call by
 * the first file extension. A ContinueWith on the completion source turns cancellation into
 * DocumentConversionTimeoutException and faults into DocumentConversionException. The optional
 * onDocument callback sees the PDFDoc just before it is saved.
 */
using pdftron.PDF;
using System;
using System.Threading;
using System.Threading.Tasks;
using quateza.Sdk.Pdf.Exceptions;
using quateza.sdk.pdf.PdfConversion.FileExtensions;
using Convert = pdftron.PDF.Convert;

namespace quateza.Sdk.Pdf.PdfConversion
{
    internal static class DocumentConversionExtensions
    {
        /// <summary>
        /// Waits for the <see cref="DocumentConversion"/> conversion to finish (
        /// thread is unblocked) and returns the result buffer.
        /// </summary>
        /// <param name="conversion">The document conversion.</param>
        /// <param name="timeoutMilliseconds">The timeout in milliseconds.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <param name="onDocument">Called with the converted document before it is saved.</param>
        internal static async Task<byte[]> AwaitConversion(
            this pdftron.PDF.DocumentConversion conversion, int timeoutMilliseconds, CancellationToken? cancellationToken = null, Action<PDFDoc> onDocument = null)
        {
            // Carries the converted PDFDoc, or the failure or cancellation, from the worker task
            // back to the awaiting caller; only the first TrySet call on it takes effect.
            TaskCompletionSource<PDFDoc> completionSource = new TaskCompletionSource<PDFDoc>();
            // Starts counting as soon as it is created, so the timeout covers the license check,
            // the conversion and the polling; a 30000 ms timeout cancels its token 30 seconds
            // after this call.
            CancellationTokenSource timeoutSource = new CancellationTokenSource(timeoutMilliseconds);
            new Task(async () =>
            {
                // Fails before any conversion starts when the license lacks the Pdf component; the
                // continuation below then wraps this in a DocumentConversionException.
                if (!SdkLicense.IsLicensed(quateza.Sdk.Licensing.Components.LicensedComponent.Pdf))
                {
                    completionSource.TrySetException(
                        new PdfConversionNotAllowedBySdkLicenseException($"{nameof(AwaitDirectConversion)} conversion failed"));
                    return;
                }

                try
                {
                    // Starts the conversion; the loop reads the status again before acting on it.
                    DocumentConversionResult conversionResult = conversion.TryConvert();
                    do
                    {
                        CancellationToken token;

                        //Check if the timeout was reached
                        token = timeoutSource.Token;
                        // Each pass checks the timeout token first, then the caller's token;
                        // either one stops the SDK conversion and marks the completion source
                        // canceled.
                        if (token.IsCancellationRequested)
                        {
                            conversion.CancelConversion();
                            completionSource.TrySetCanceled();
                            return;
                        }
                        if (cancellationToken != null)
                        {
                            token = (CancellationToken)cancellationToken;
                            if (token.IsCancellationRequested)
                            {
                                conversion.CancelConversion();
                                completionSource.TrySetCanceled();
                                return;
                            }
                        }

                        conversionResult = conversion.GetConversionStatus();
                        switch (conversionResult)
                        {
                            case DocumentConversionResult.e_Incomplete:
                                // Polls every 125 ms, so a 2000 ms timeout allows about 16 polls.
                                // Because the delay gets the timeout token, it throws
                                // OperationCanceledException as soon as the timeout fires, and the
                                // catch below handles that like a timeout seen at the top of the
                                // loop.
                                await Task.Delay(125, timeoutSource.Token);
                                break;
                            // Failure and success set the outcome and end the loop, since only
                            // e_Incomplete repeats it.
                            case DocumentConversionResult.e_Failure:
                                completionSource.TrySetException(
                                    new Exception(conversion.GetErrorString()));
                                break;
                            case DocumentConversionResult.e_Success:
                                completionSource.TrySetResult(conversion.GetDoc());
                                break;
                        }
                    } while (conversionResult == DocumentConversionResult.e_Incomplete);
                }
                catch (OperationCanceledException)
                {
                    conversion.CancelConversion();
                    completionSource.TrySetCanceled();
                }
                catch (Exception x)
                {
                    completionSource.TrySetException(x);
                }
            }).Start();
            // The continuation runs once the completion source finishes. If the caller's token is
            // already canceled when it would start, the continuation is canceled instead and the
            // await throws TaskCanceledException.
            return await completionSource.Task.ContinueWith(conversionTask =>
            {
                if (conversionTask.IsCanceled)
                {
                    // Both the timeout and the caller's token end here, so callers see the same
                    // exception type for either one.
                    throw new DocumentConversionTimeoutException("pdf document conversion canceled by timeout");
                }
                if (conversionTask.IsFaulted || conversionTask.Exception != null)
                {
                    // conversionTask.Exception is the AggregateException around the worker's
                    // exception and is passed on as the inner exception.
                    throw new DocumentConversionException("pdf document conversion failed", conversionTask.Exception);
                }
                // The callback may change the document, and its changes are in the returned bytes.
                onDocument?.Invoke(conversionTask.Result);
                var pdfBytes = conversionTask.Result.Save(pdftron.SDF.SDFDoc.SaveOptions.e_compatibility);
                // The PDFDoc from GetDoc is closed and disposed here once its bytes are taken.
                conversionTask.Result.Close();
                conversionTask.Result.Dispose();
                return pdfBytes;
            }, cancellationToken ?? CancellationToken.None);
        }

        /// <summary>
        /// Awaits the direct conversion.
        /// </summary>
        /// <param name="fileExtension">The file extension.</param>
        /// <param name="filePath">The file path.</param>
        /// <param name="options">The options.</param>
        /// <param name="timeoutMilliseconds">The timeout in milliseconds.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <param name="onDocument">Called with the converted document before it is saved.</param>
        internal static async Task<byte[]> AwaitDirectConversion(
            this AbstractFileExtension fileExtension, string filePath, OptionsBase options, int timeoutMilliseconds, CancellationToken? cancellationToken = null, Action<PDFDoc> onDocument = null)
        {
            // Carries the saved PDF bytes rather than a document, so the PDFDoc never leaves the
            // worker task.
            TaskCompletionSource<byte[]> completionSource = new TaskCompletionSource<byte[]>();
            CancellationTokenSource timeoutSource = new CancellationTokenSource(timeoutMilliseconds);

            new Task(() =>
            {
                if (!SdkLicense.IsLicensed(quateza.Sdk.Licensing.Components.LicensedComponent.Pdf))
                {
                    completionSource.TrySetException(
                        new PdfConversionNotAllowedBySdkLicenseException($"{nameof(AwaitDirectConversion)} conversion failed"));
                    return;
                }

                try
                {
                    // The document starts empty and is filled by one Convert call; the using block
                    // disposes it on every way out of the task, including the early returns.
                    using (PDFDoc document = new PDFDoc())
                    {
                        CancellationToken token;

                        //Check if the timeout was reached
                        token = timeoutSource.Token;
                        if (token.IsCancellationRequested)
                        {
                            completionSource.TrySetCanceled();
                            return;
                        }
                        if (cancellationToken != null)
                        {
                            token = (CancellationToken)cancellationToken;
                            if (token.IsCancellationRequested)
                            {
                                completionSource.TrySetCanceled();
                                return;
                            }
                        }

                        // The converter is chosen by the first entry of FileExtensions only,
                        // tested in this order: EMF, XPS, XAML, Office, CAD, advanced imaging,
                        // then the general ToPdf fallback.
                        if (fileExtension.FileExtensions[0] == FileExtensionEnum.Emf)
                        {
                            Convert.FromEmf(document, filePath);
                        }
                        else if (FileExtensionEnumExtension.IsXpsFileExtension(fileExtension.FileExtensions[0]))
                        {
                            Convert.FromXps(document, filePath);
                        }
                        else if (fileExtension.FileExtensions[0] == FileExtensionEnum.Xaml)
                        {
                            // XAML goes through FromText with the options' inner object, or with
                            // null when no options are given.
                            Convert.FromText(document, filePath, options?.GetInternalObj());
                        }
                        else if (FileExtensionEnumExtension.IsOfficeFileExtension(fileExtension.FileExtensions[0]))
                        {
                            // The options are cast with 'as', so options of another type reach the
                            // converter as null.
                            Convert.OfficeToPDF(document, filePath, options as OfficeToPDFOptions);
                        }
                        else if (FileExtensionEnumExtension.IsCADFileExtension(fileExtension.FileExtensions[0]))
                        {
                            if (CADModule.IsModuleAvailable())
                            {
                                Convert.FromCAD(document, filePath, options as CADConvertOptions);
                            }
                            else
                            {
                                // When the module is missing, the completion source is faulted
                                // here. The save and TrySetResult further down leave that outcome
                                // unchanged, because a completion source keeps only its first
                                // outcome.
                                completionSource.TrySetException(
                                    new Exception("The CadModule is not licensed to convert a '" + fileExtension.Extension + "' file")
                                );
                            }
                        }
                        else if (FileExtensionEnumExtension.IsAdvancedImageConversionFileExtension(fileExtension.FileExtensions[0]))
                        {
                            if (AdvancedImagingModule.IsModuleAvailable())
                            {
                                Convert.FromDICOM(document, filePath, options as AdvancedImagingConvertOptions);
                            }
                            else
                            {
                                completionSource.TrySetException(
                                    new Exception("The CadModule is not licensed to convert a '" + fileExtension.Extension + "' file")
                                );
                            }
                        }
                        else
                        {
                            try
                            {
                                Convert.ToPdf(document, filePath);
                            }
                            catch (Exception e)
                            {
                                // A failed fallback conversion is wrapped with the extension name
                                // and keeps the SDK exception as its inner exception.
                                completionSource.TrySetException(
                                    new Exception("direct conversion failed for file extension " + fileExtension.Extension, e));
                            }
                        }

                        onDocument?.Invoke(document);
                        // The bytes are taken before Close and disposal, so the result no longer
                        // depends on the document.
                        completionSource.TrySetResult(document.Save(pdftron.SDF.SDFDoc.SaveOptions.e_compatibility));
                        document.Close();
                    }
                }
                catch (Exception x)
                {
                    // Other errors from the SDK or the callback fault the completion source. No
                    // OperationCanceledException path is needed here, since nothing in this task
                    // waits on a token.
                    completionSource.TrySetException(x);
                }
            }).Start();


            // Same mapping as in AwaitConversion, but the result is already bytes, so nothing is
            // saved or closed here.
            return await completionSource.Task.ContinueWith(conversionTask =>
            {
                if (conversionTask.IsCanceled)
                {
                    throw new DocumentConversionTimeoutException("pdf document conversion canceled by timeout");
                }
                if (conversionTask.IsFaulted || conversionTask.Exception != null)
                {
                    throw new DocumentConversionException("pdf document conversion failed", conversionTask.Exception);
                }
                return conversionTask.Result;
            }, cancellationToken ?? CancellationToken.None);
        }
    }
}
