namespace quateza.Sdk.Biometric.Signature.Types.Signature
{
   /// <summary>
   /// Plain holder of a certificate's thumbprint and subject.
   /// </summary>
   public class StepOverDataEncryptionCertificateInfo
   {
      /// <summary>
      /// Certificate Thumbprint
      /// </summary>
      public string Thumbprint { get; set; }
      /// <summary>
      /// Certificate Subject
      /// </summary>
      public string Subject { get; set; }
   }
}
