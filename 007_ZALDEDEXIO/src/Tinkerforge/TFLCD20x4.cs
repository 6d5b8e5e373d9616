/*
 * Wraps the LCD 20x4 bricklet for text output. SetText passes line, position and text to
 * WriteLine, and both GetData overloads throw NotImplementedException.
 */
using System;

namespace ZALDEDEX.IO.Tinkerforge
{
    public class TFLCD20x4 : TFBricklet<Response, global::Tinkerforge.BrickletLCD20x4>
    {
        protected override void GetData(ITF adapter, Response response)
        {
            throw new NotImplementedException();
        }

        protected override void GetData(IFNGEN adapter, Response response)
        {
            throw new NotImplementedException();
        }

        public void SetText(byte line, byte position, string text)
        {
            bricklet.WriteLine(line, position, text);
        }
    }
}
