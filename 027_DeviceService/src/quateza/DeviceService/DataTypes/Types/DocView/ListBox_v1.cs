/*
 * A selection element that only reports the list-box kind. All drawing and sizing come from
 * `AbstractSelectionElement_v1`.
 */
using System.Runtime.Serialization;

namespace quateza.DeviceService.DataTypes.Types.DocView;

[DataContract]
public sealed class ListBox_v1 : AbstractSelectionElement_v1 {

	public ListBox_v1() {
	}


	public override FieldKind GetElementKind() {
		return FieldKind.ListBox;
	}

}
