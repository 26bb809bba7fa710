/*
 * Declares the contract for everything known about a workstep: status, document name, page count
 * and sizes, attachments, expiry times, envelope, authentication, forms, policy, task settings,
 * sender and receiver data, navigation and finish behaviour. It extends IConfigElement, so an
 * implementer must meet that contract as well. Every member except one is a property, and all but
 * four of those can be set; NumberOfPages, DocumentName, PageSizes and DateTimeCreated have only
 * getters.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Linq;
using quateza.WorkstepController.Types.Annotations;
using quateza.WorkstepController.Types.Infrastructure;
using quateza.WorkstepController.Types.ParsePdfStrings;
using quateza.WorkstepController.Types.SignAnywhere;
using quateza.WorkstepController.Types.SignAnywhere.AuthenticationMethods;
using quateza.WorkstepController.Types.FormFilling;

namespace quateza.WorkstepController.Types
{
	public interface IWorkstepInformation : IConfigElement
	{
		WorkstepStatus WorkstepStatus { get; set; }

		int NumberOfPages { get; }

		string DocumentName { get; }

		List<Attachment> Attachments { get; set; }

		List<SizeF> PageSizes { get; }

		DateTime ExpirationDateTime { get; set; }

		EnvelopeInformation EnvelopeInformation { get; set; }

		bool AuthenticationNecessary { get; set; }

		PdfForms PdfForms { get; set; }

		SignatureTemplate SignatureTemplate { get; set; }

		Policy WorkstepPolicy { get; set; }

		AttachmentTaskInfo AttachmentTaskInfo { get; set; }

		AttachmentFields AttachmentFields { get; set; }

		ReadingTaskInfo ReadingTaskInformation { get; set; }

		PictureAnnotationTaskInfo PictureAnnotationTaskInfo { get; set; }

		XElement AdditionalClientWorkstepInformation { get; set; }

		DateTime DateTimeCreated { get; }

		AuthenticationMethodCollection AuthenticationMethods { get; set; }

		ViewerPreferences ViewerPreferences { get; set; }

		SenderInformation SenderInformation { get; set;}

		ReceiverInformation ReceiverInformation{ get; set;}

		Agreements Agreement { get; set; }

		IntroTexts Introduction { get; set; }

		TypewriterAnnotationTaskInfo TypewriterAnnotationTaskInfo { get; set; }

		ResourceUris ResourceUris { get; set; }

		LoggingMetaInformation LoggingMetaInformation { get; set; }

		Navigation Navigation { get; set; }

		int WorkstepTimeToLiveInMinutes { get; set; }

		string WorkstepLabel { get; set; }

		int SmallTextZoomFactorPercent { get; set; }

		FinishAction FinishAction { get; set; }

		/// <summary>
		/// Nullable, unlike ExpirationDateTime, so an implementer can hold no absolute expiry at
		/// all.
		/// </summary>
		DateTime? AbsoluteExpiryDate { get; set; }

		/// <summary>
		/// The only method in the contract; how it finds the envelope ID is left to implementers.
		/// </summary>
		string EnvelopeIdFromLoggingMetaInfo();
	}
}
