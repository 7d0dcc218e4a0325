/*
 * Maps each samurai type to a cSamuraiMagParam read from binary data. load reads seven records,
 * each a type int followed by fourteen ints passed to the constructor in read order. getMagParam
 * throws KeyNotFoundException for a type that was not loaded, and a repeated type makes Add throw
 * ArgumentException.
 */
using System.Collections.Generic;

namespace Samurai.App.Common {
    public class cConstantsSamuraiTypeMag {
       
        private Dictionary<eSamuraiType, cSamuraiMagParam> m_Params;
      
       public cConstantsSamuraiTypeMag() {
           m_Params = new Dictionary<eSamuraiType, cSamuraiMagParam>();
       }
     
       public cSamuraiMagParam getMagParam(eSamuraiType type) {
           return m_Params[ type ];
       }
       
       public void load(cBinaryReader reader) {
           for (int j = 0; j < 7; j++) {
                eSamuraiType type = (eSamuraiType)reader.getInt();
                m_Params.Add(type, new cSamuraiMagParam(reader.getInt(),reader.getInt(),reader.getInt(),reader.getInt(),reader.getInt(),
					reader.getInt(),reader.getInt(),reader.getInt(),reader.getInt(),reader.getInt(),reader.getInt(),reader.getInt(),
                    reader.getInt(),reader.getInt()));
           }
       }
    }
}
