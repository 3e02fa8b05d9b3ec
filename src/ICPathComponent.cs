/*
 * Bomb module where a random 7-bit pattern lights the input lights, passes through three rows of
 * randomly built chips, and the bits left at the end mark which red wires are live. Start must add
 * chips before making the pattern and both before wiring, since SetupWires runs the pattern
 * through the rows to count live wires. Each snip reruns the whole chain; cutting a live wire
 * lowers the count and cutting a dead one gives a strike, and the module passes once the count
 * reaches zero.
 */
using UnityEngine;
using Assets.Scripts.Records;
using System.Collections.Generic;

public class ICPathComponent : BombComponent, IWireParent
{
    public ICChip ChipPrefab;
    public GameObject TopLeft;
    public float ChipHSpacing;
    public float ChipVSpacing;
    public StatusLight[] HotLights;
    public SnippableWire[] Wires;
    private int startPattern;
    /// <summary>
    /// Also the bit width of every pattern passed between rows.
    /// </summary>
    private const int TRACES_PER_ROW = 7;
    private List<List<ICChip>> chips;
    private int finalHotWires;

    protected override void Start()
    {
        base.Start();
        AddChips();
        CreatePattern();
        SetupWires();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Each row fills left to right, placing a chip at the first trace the previous chip leaves
    /// uncovered; traces 0 to 5 get random chips and trace 6 always its own one-prong chip.
    /// </summary>
    private void AddChips()
    {
        chips = new List<List<ICChip>>();
        for (int i = 0; i < 3; i++)
        {
            List<ICChip> tracks = new List<ICChip>();
            ICChip lastChip = null;
            for (int j = 0; j < TRACES_PER_ROW - 1; j++)
            {
                // Position plus prongs minus one is the last covered trace: a 2-prong chip at 0
                // covers 0 and 1, so the next starts at 2.
                if (lastChip == null || lastChip.Position + lastChip.NumProngs - 1 < j)
                {
                    lastChip = AddChip(i, j, TRACES_PER_ROW - j - 1);
                    tracks.Add(lastChip);
                }
            }
            tracks.Add(AddChip(i, TRACES_PER_ROW - 1, 1));
            chips.Add(tracks);
        }
    }

    private ICChip AddChip(int row, int position, int availableTraces)
    {
        // Columns step along local x and rows along negative z from the TopLeft anchor.
        Vector3 chipPos = TopLeft.transform.localPosition + new Vector3(ChipHSpacing * position, 0f, -ChipVSpacing * row);
        ICChip chip = Instantiate(ChipPrefab) as ICChip;
        chip.transform.parent = transform;
        chip.transform.localPosition = chipPos;
        chip.transform.localRotation = Quaternion.identity;
        chip.transform.localScale = Vector3.one;
        // The upper bound of Random.Range is exclusive, so this picks 1 to 3 prongs, but no more
        // than the traces left before the last one, so the chip never covers the last trace's
        // one-prong chip. With one trace left, the chip always gets 1.
        int prongs = availableTraces > 1 ? Random.Range(1, Mathf.Min(availableTraces, 3) + 1) : 1;
        chip.SetNumProngs(prongs);
        chip.Position = position;
        return chip;
    }

    private void CreatePattern()
    {
        // The exclusive upper bound gives 0 to 127, seven bits; forcing bit 0 keeps the rightmost
        // trace hot, turning 64 into 65.
        int challenge = UnityEngine.Random.Range(0, 128);
        challenge |= 0x1;
        startPattern = challenge;
        // Bits are read from bit 0 upward while the lights run backward, so the last light shows
        // bit 0 and the first the highest bit.
        for (int i = HotLights.Length - 1; i >= 0; i--)
        {
            if ((challenge & 0x1) > 0)
            {
                HotLights[i].SetPass();
            }
            challenge >>= 1;
        }
    }

    /// <summary>
    /// Chips in a row cover separate traces, so OR-ing their outputs builds the row's whole
    /// pattern.
    /// </summary>
    private int ProcessLayer(List<ICChip> chips, int lastSequence)
    {
        int result = 0x0;
        foreach (ICChip chip in chips)
        {
            result |= chip.FilterSequence(lastSequence, TRACES_PER_ROW);
        }
        return result;
    }

    /// <summary>
    /// Each row's output is the next row's input, in list order.
    /// </summary>
    private int CheckLayers()
    {
        int layerSeq = startPattern;
        foreach (List<ICChip> layerChips in chips)
        {
            layerSeq = ProcessLayer(layerChips, layerSeq);
        }
        return layerSeq;
    }

    private void SetupWires()
    {
        finalHotWires = 0;
        int result = CheckLayers();
        // Same reversed order as the lights: bit 0 belongs to the last wire, and every set bit
        // counts one wire that must be cut.
        for (int i = Wires.Length - 1; i >= 0; i--)
        {
            Wires[i].SetColor(BombGame.WireColor.red);
            Wires[i].WireIndex = i;
            Wires[i].ParentComponent = this;
            if ((result & 0x1) == 1)
            {
                finalHotWires++;
            }
            result >>= 1;
        }
    }

    public void WireSnipped(int index)
    {
        int result = CheckLayers();
        // Moves this wire's bit to bit 0: with 7 wires, index 0 shifts by 6 and index 6 by none.
        result >>= Wires.Length - index - 1;
        if ((result & 0x1) == 1)
        {
            finalHotWires--;
        }
        else
        {
            HandleStrike(InteractionTypeEnum.CutWire);
        }
        // Checked after every snip, including ones that caused a strike.
        if (finalHotWires == 0)
        {
            HandlePass();
        }
    }
}
