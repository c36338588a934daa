/*
 * Empty type; SchedulePanel binds a single instance so its calendar grid has one row.
 */
namespace media_transporter2.GUI
{
    public class CalendarRowViewModel
    {
    }
}
