/*
 * A runway record that holds only its he_ident field.
 */
namespace Code.SOLNETIA_Code.Flight_Plan
{
    public class RunwayJS : FMCDataJS
    {
        public string he_ident;
    }
}
