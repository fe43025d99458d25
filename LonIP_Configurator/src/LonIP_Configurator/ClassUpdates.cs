/*
 * Declares a delegate type for callbacks that receive one selected item as a string.
 */
using System;
using System.Windows.Forms;

namespace LonIP_Configurator
{
    public delegate void ItemSelectedDelegate(String sItem);
}
