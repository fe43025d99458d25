/*
 * Bundles a SymReader symbol declaration with a line number and item type; the constructor sets
 * all three public, writable fields.
 */
using System;
using static ElveRo.PG5.Build.SymReader;

namespace ElveRo.PG5.Importer
{
    class LocalSymObject
    {
        public SymDecl m_sym;
        public Int32 m_iLineNumber;
        public ItemType m_itemtype;

        public LocalSymObject(SymDecl sym, Int32 iLineNumber, ItemType itemtype)
        {
            m_iLineNumber = iLineNumber;
            m_sym = sym;
            m_itemtype = itemtype;
        }
    }
}
