/*
 * Models one chip on a row of traces, covering NumProngs adjacent traces from Position and
 * carrying a randomly chosen logic type. SetNumProngs must run before FilterSequence, because it
 * picks the type whose filter tables FilterSequence reads. FilterSequence moves the chip's input
 * bits to the low end, builds one output bit per filter entry, and shifts the result back to the
 * chip's place.
 */
using UnityEngine;

public class ICChip : MonoBehaviour
{
    public int NumProngs;
    public GameObject IC2;
    public GameObject IC3;

    private ICChipType type;
    private ICChipType[] chip3Types = new ICChipType[] { ICChipType.LS13(), ICChipType.RS13(), ICChipType.MN3(), ICChipType.NM3() };
    private ICChipType[] chip2Types = new ICChipType[] { ICChipType.S4(), ICChipType.X4() };
    public TextMesh Label;
    public int Position;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// One prong gives a spacer that passes its trace through; two picks a two-input type; any
    /// other count, zero included, picks a three-input type and shows the IC3 model.
    /// </summary>
    public void SetNumProngs(int num)
    {
        NumProngs = num;
        IC2.SetActive(false);
        IC3.SetActive(false);
        if (NumProngs == 1)
        {
            type = ICChipType.Spacer();
        }
        else if (NumProngs == 2)
        {
            IC2.SetActive(true);
            type = chip2Types[Random.Range(0, chip2Types.Length)];
        }
        else
        {
            IC3.SetActive(true);
            type = chip3Types[Random.Range(0, chip3Types.Length)];
        }
        Label.text = type.Label;
    }

    public int FilterSequence(int sequence, int sequenceLength)
    {
        // Trace 0 is the highest of sequenceLength bits, so with length 7, Position 2 and 3 prongs
        // the shift is 2, moving traces 2 to 4 into bits 2 to 0.
        sequence >>= sequenceLength - Position - NumProngs;
        int and = 0;
        Debug.Log(type.Label + " pos: " + Position + " Sequence: " + sequence);
        for (int i = 0; i < type.AndFilters.Length; i++)
        {
            // A zero entry never matches, so it yields a 0 bit; each match sets the low bit and
            // the shift moves it up, leaving the first entry in the highest output bit after the
            // final right shift.
            if (type.AndFilters[i] > 0 && (sequence & type.AndFilters[i]) == type.AndFilters[i])
            {
                and = and | 1;
            }
            and <<= 1;
        }
        and >>= 1;
        // Each OR entry gives 1 if any of its bits is set: LS13's entries 1, 4, 2 send input bit 0
        // to output bit 2, bit 2 to bit 1 and bit 1 to bit 0.
        int or = 0;
        for (int i = 0; i < type.OrFilters.Length; i++)
        {
            if ((sequence & type.OrFilters[i]) > 0)
            {
                or = or | 1;
            }
            or <<= 1;
        }
        or >>= 1;
        // The shift amount is the whole subtraction, since subtraction binds tighter than a shift,
        // so the output returns to the chip's own traces.
        return (and | or) << sequenceLength - Position - NumProngs;
    }
}

/// <summary>
/// Label and bit tables for a chip type; each table entry produces one output bit, and an empty
/// table contributes nothing.
/// </summary>
public class ICChipType
{
    public string Label;
    public int[] AndFilters;
    public int[] OrFilters;

    public static ICChipType Spacer()
    {
        return new ICChipType { Label = "", AndFilters = new int[0], OrFilters = new int[] { 0x1 } };
    }

    public static ICChipType LS13()
    {
        return new ICChipType { Label = "LS13", AndFilters = new int[0], OrFilters = new int[] { 0x1, 0x4, 0x2 } };
    }

    public static ICChipType S4()
    {
        // Output bit 1 is always 0 and bit 0 is set only when both inputs are set.
        return new ICChipType { Label = "S4", AndFilters = new int[] { 0x0, 0x3 }, OrFilters = new int[0] };
    }

    public static ICChipType RS13()
    {
        return new ICChipType { Label = "RS13", AndFilters = new int[0], OrFilters = new int[] { 0x1, 0x0, 0x4 } };
    }

    public static ICChipType MN3()
    {
        return new ICChipType { Label = "MN3", AndFilters = new int[] { 0x0, 0x6, 0x0 }, OrFilters = new int[] { 0x0, 0x0, 0x1 } };
    }

    public static ICChipType NM3()
    {
        return new ICChipType { Label = "NM3", AndFilters = new int[0], OrFilters = new int[] { 0x4, 0x2, 0x1 } };
    }

    public static ICChipType X4()
    {
        return new ICChipType { Label = "X4", AndFilters = new int[0], OrFilters = new int[] { 0x0, 0x1 } };
    }
}
