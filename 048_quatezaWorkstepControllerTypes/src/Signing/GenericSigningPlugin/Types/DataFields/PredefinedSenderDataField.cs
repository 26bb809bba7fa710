/*
 * Recipient fields numbered from 1, so the default zero matches no member.
 */
namespace quateza.WorkstepController.Types.Signing.GenericSigningPlugin.Types.DataFields
{
	public enum PredefinedSenderDataField
	{
		RecipientEmail = 1,
		RecipientFirstName = 2,
		RecipientLastName = 3
	}
}
