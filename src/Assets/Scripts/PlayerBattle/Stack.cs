/*
 * Builds a row of action slots centered on this object at Start, sorts them left to right, and
 * places a reader that sweeps across their span. Other scripts ask it for the first empty slot,
 * check whether it is full, or clear it. They should wait until isReady is true, since the slot
 * list exists only after Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class Stack : MonoBehaviour
{
    public float SlotSpacing = 2;
    public int StackSize = 6;
    public int ReaderSpeed = 5;

    public ActionSlot StackSlotT;
    public Reader ReaderT;

    private List<ActionSlot> slots;
    private Reader reader;
    private bool ready;

    // Start is called before the first frame update
    void Start()
    {
        Vector2 bounds = this.createSlots();
        this.reader = this.createReader(bounds);
        this.ready = true;
    }

    public bool isReady() { return this.ready; }

    private Vector2 createSlots()
    {
        this.slots = new List<ActionSlot>();
        Vector3 pos = this.transform.position;
        // Even sizes start half a spacing out: StackSize 6, spacing 2 and scale 1 give displaceX
        // 1, slots at offsets ±1, ±3 and ±5, and a bound of 3*2+1 = 7.
        float displaceX = this.SlotSpacing / 2 * this.transform.localScale.x;
        //check if this is going to be an even stack
        if (this.StackSize % 2 != 0)
        {
            //odd stack
            displaceX = this.SlotSpacing * this.transform.localScale.x;
            // Odd sizes put one slot at the center and push each pair out by a full spacing:
            // StackSize 5 gives offsets 0, ±2 and ±4 and a bound of 2*2+2 = 6.
            this.slots.Add(Instantiate(this.StackSlotT, pos, Quaternion.identity, this.transform));
        }
        //create all the rest of them
        for (int i = 0; i < this.StackSize / 2; i++)
        {
            float disp = (i) * this.SlotSpacing * this.transform.localScale.x + displaceX;
            this.slots.Add(Instantiate(this.StackSlotT, new Vector3(pos.x + disp, pos.y, pos.z), Quaternion.identity, this.transform));
            this.slots.Add(Instantiate(this.StackSlotT, new Vector3(pos.x - disp, pos.y, pos.z), Quaternion.identity, this.transform));
        }
        float bound = this.StackSize / 2 * this.SlotSpacing * this.transform.localScale.x + displaceX;
        //sort the slots left to right
        this.slots.Sort(delegate (ActionSlot s1, ActionSlot s2) 
        {
            return s1.transform.position.x.CompareTo(s2.transform.position.x);
        });
        return new Vector2(pos.x - bound, pos.x + bound);
    }

    private Reader createReader(Vector2 bounds)
    {
        // The reader starts at the left bound and is limited to the span returned by createSlots.
        Reader tr = Instantiate(this.ReaderT, new Vector3(bounds[0], this.transform.position.y, 
            this.transform.position.z), Quaternion.identity, this.transform);
        tr.setBounds(bounds);
        tr.Speed = this.ReaderSpeed;
        return tr;
    }

    public bool allSlotsFull()
    {
        foreach (ActionSlot s in this.slots)
        {
            if (!s.getAction())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns the leftmost empty slot, or null when every slot holds an action.
    /// </summary>
    public ActionSlot firstEmptySlot()
    {
        foreach (ActionSlot s in this.slots)
        {
            if (!s.getAction())
            {
                return s;
            }
        }
        return null;
    }

    public void clearSlots()
    {
        foreach (ActionSlot s in this.slots)
        {
            s.setAction(null);
        }
    }
}
