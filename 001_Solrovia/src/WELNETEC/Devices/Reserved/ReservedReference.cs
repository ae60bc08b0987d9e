namespace WELNETEC.Devices.Reserved
{
    /// <summary>
    /// Numbers the built-in card profile references 0 to 9. The order is not by bit width:
    /// Wiegand36bits is 9, after Wiegand37bits at 8.
    /// </summary>
    public enum ReservedReference
    {
        CardProfile_JaldadorMagnetic = 0,
        CardProfile_Mifare = 1,
        CardProfile_Tagmaster = 2,
        CardProfile_IOProx = 3,
        CardProfile_Wiegand26bits = 4,
        CardProfile_VirtualCard_6Digits = 5,
        CardProfile_Wiegand32bits = 6,
        CardProfile_Wiegand35bits = 7,
        CardProfile_Wiegand37bits = 8,
        CardProfile_Wiegand36bits = 9
    }
}
