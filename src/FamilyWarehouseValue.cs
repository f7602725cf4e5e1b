/*
 * Wraps one list of ResourceValue entries, itemListVO, and holds no other state.
 */
using System.Collections.Generic;

public class FamilyWarehouseValue
{
    public List<ResourceValue> itemListVO;
}
