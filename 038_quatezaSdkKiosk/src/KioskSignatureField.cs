/*
 * Describes one signature field: a location point, a size, whether the field already exists,
 * parameters, a label and the signing methods offered for it. GetSigningMethod picks one method
 * through a fixed fallback chain and records its id, which UsedSigningMethod then exposes and
 * serialization carries. SerializeTo and DeserializeFrom write and read the same flat sequence of
 * values after the base task's values, so their order must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk
{
	public class KioskSignatureField : KioskTask
	{
		public enum SignatureTypeEnum
		{
			BiometricSignature = 0,
            Picture = 1,
            TransactionCode = 2, 
		}

        public enum SigningPositionEnum
		{
			WithinField = 0,
			IntersectField = 1,
			Everywhere = 2,
		}

        public enum BioDataModeEnum
        {
            Embed = 0,
            EmbedAndVerify = 1,
            Ignore = 2
        }

        #region Members

        public KioskSignatureField()
		{
		}


        KioskPoint _LocationInPointsFromLowerLeft;
		public KioskPoint LocationInPointsFromLowerLeft
		{
			get { return _LocationInPointsFromLowerLeft; }
			set { _LocationInPointsFromLowerLeft = value; }
		}

        KioskSize _SizeInPoints;
		public KioskSize SizeInPoints
		{
			get { return _SizeInPoints; }
			set { _SizeInPoints = value; }
		}

        /// <summary>
        /// KioskSdk.PdfAddSignatureFields sets this to true for each field the kiosk reports as
        /// added.
        /// </summary>
        bool _IsExistingField;
		public bool IsExistingField
		{
			get { return _IsExistingField; }
			set { _IsExistingField = value; }
		}

        ParameterList _Parameters;
		public ParameterList Parameters
		{
			get { return _Parameters; }
			set { _Parameters = value; }
		}

        String _Label;
		public String Label
		{
			get { return _Label; }
			set { _Label = value; }
		}

        List<KioskSignatureFieldSigningMethod> _SigningMethods;
		public List<KioskSignatureFieldSigningMethod> SigningMethods
		{
			get { return _SigningMethods; }
			set { _SigningMethods = value; }
		}

        /// <summary>
        /// There is no public setter; the value changes only through GetSigningMethod or
        /// DeserializeFrom.
        /// </summary>
        string _UsedSigningMethod;
        /// <summary>
        /// Read-Only
        /// </summary>
        public string UsedSigningMethod
        {
            get { return _UsedSigningMethod; }
        }
        void SetUsedSigningMethod(string usedSigningMethod)
        {
            _UsedSigningMethod = usedSigningMethod;
        }

        #endregion

        /// <summary>
        /// The fallback order is: a case-insensitive Id match (entries with a null or empty Id
        /// never match, nor does a null request), then the first preferred method, then the first
        /// biometric one, then the first entry. For example, with a picture method A and a
        /// biometric method B, neither preferred, a request for an unknown id returns B.
        /// ApplicationException is thrown when SigningMethods is null or empty, or when the first
        /// entry is null and no earlier step matched.
        /// </summary>
        public KioskSignatureFieldSigningMethod GetSigningMethod(string signingMethodId = null)
        {
            var usedMethod = SigningMethods?.FirstOrDefault(m => !string.IsNullOrEmpty(m?.Id) && m.Id.Equals(signingMethodId, System.StringComparison.InvariantCultureIgnoreCase));
            if (usedMethod == null)
            {
                usedMethod = SigningMethods?.FirstOrDefault(m => m != null && m.IsPreferred);
                if (usedMethod == null)
                {
                    usedMethod = SigningMethods?.FirstOrDefault(m => m != null && m.SignType == SignatureTypeEnum.BiometricSignature);
                    if (usedMethod == null)
                    {
                        usedMethod = SigningMethods?.FirstOrDefault();
                    }
                }
            }

            if (usedMethod == null)
            {
                throw new ApplicationException("No matching signing method found for " + signingMethodId + ", and also no fallback signing method present!");
            }

            // Recording the id here is what makes UsedSigningMethod serialize; a null Id is later
            // written as an empty string.
            SetUsedSigningMethod(usedMethod.Id);
            return usedMethod;
        }

        #region Serialization

        /// <summary>
        /// LocationInPointsFromLowerLeft and SizeInPoints must be set, or their SerializeTo calls
        /// throw NullReferenceException. A null Parameters or SigningMethods is replaced by an
        /// empty instance that stays on the object.
        /// </summary>
        public override void SerializeTo(List<DataType> dataTypeList)
        {
            base.SerializeTo(dataTypeList);

            LocationInPointsFromLowerLeft.SerializeTo(dataTypeList);
            SizeInPoints.SerializeTo(dataTypeList);
            dataTypeList.Add(new BoolDataType(IsExistingField));
            if (Parameters == null)
                Parameters = new ParameterList();
                            
            Parameters.SerializeTo(dataTypeList);
            dataTypeList.Add(new Utf8StringDataType(Label ?? ""));

            if (SigningMethods == null)
                SigningMethods = new List<KioskSignatureFieldSigningMethod>();

            // The count comes before the methods so DeserializeFrom knows how many to read.
            dataTypeList.Add(new SignedInt32DataType(SigningMethods.Count));
            foreach (var signingMethod in SigningMethods)
            {
                signingMethod.SerializeTo(dataTypeList);
            }

            dataTypeList.Add(new Utf8StringDataType(UsedSigningMethod ?? ""));
        }

        /// <summary>
        /// Reads in the order SerializeTo writes: location, size, the IsExistingField slot,
        /// parameters, label, count, methods and the used method id. It returns the index just past
        /// that id.
        /// </summary>
        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {
            startIdx = base.DeserializeFrom(dataTypeList, startIdx);

            LocationInPointsFromLowerLeft = new KioskPoint();
            startIdx = LocationInPointsFromLowerLeft.DeserializeFrom(dataTypeList, startIdx);

            SizeInPoints = new KioskSize();
            startIdx = SizeInPoints.DeserializeFrom(dataTypeList, startIdx);
            IsExistingField = (bool)dataTypeList[startIdx].GetValue();
            Parameters = new ParameterList();
            // Adding 1 steps past the IsExistingField slot that was just read.
            startIdx = Parameters.DeserializeFrom(dataTypeList, startIdx + 1);
            Label = (string)dataTypeList[startIdx].GetValue();            
            var signingMethodCount = (int)dataTypeList[startIdx + 1].GetValue();
            // Steps past the label and count slots, so the first signing method starts here.
            startIdx = startIdx + 2;

            SigningMethods = new List<KioskSignatureFieldSigningMethod>();
            for (var i = 0; i < signingMethodCount; i++)
            {
                var curSigningMethod = new KioskSignatureFieldSigningMethod();
                startIdx = curSigningMethod.DeserializeFrom(dataTypeList, startIdx);
                SigningMethods.Add(curSigningMethod);
            }
            // The slot after the last signing method holds the used method id.
            SetUsedSigningMethod((string)dataTypeList[startIdx].GetValue());

            return startIdx + 1;
        }
        #endregion
    }
}
