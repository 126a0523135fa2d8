using DataBase;
using DevOperate;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using System.Threading;
using System.Diagnostics;
using WpfApp.Form.SubForm;
using System.Timers;
using x450v3_0.Ospreyindex;

namespace WpfApp.Operation
{
    public partial class DevDataOpr
    {
        /// <summary>
        /// Single shared instance, created by the static constructor; Inst always returns this
        /// object.
        /// </summary>
        private static DevDataOpr _inst;
        private System.Timers.Timer tmTimeOut;
        private DateTime lastTime;
        private Queue<DevOperate.DataFrame> _tempDic;
        private bool _isRead;
        private bool _isAddFrame;
        private bool _isDisConect;
        private Dictionary<string, Queue<DevOperate.DataFrame>> _tempDicList;
        enum ReadMark
        {
            Read,
            LoadFact,
            SaveFact,
            LoadFile,
            Copy,
            ReadAll,
            Refresh,
            LoadChannel,
            CopyChannel
        }
        private ReadMark _readMark;
        private byte _presentNo;
        private string _savePath;
        private DevOperate.DevFactory _fac;
        static DevDataOpr()
        {
            _inst = new DevDataOpr();
        }
        public static DevDataOpr Inst
        {
            get
            {
                return _inst;
            }
        }
        /// <summary>
        /// First, every row of each device whose refresh has not been answered in full is stamped
        /// TimeOut and published (other operations arm the timer too, but stamp no device that has
        /// answered); answers that come later still complete its refresh. Any exception ends a
        /// device's loop silently, including calling Refrshed when it has no subscribers.
        /// </summary>
        private void TmTimeOut_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            string[] waiting;
            lock (_answered)
                waiting = _answered.Keys.ToArray();
            foreach (string key in waiting.Where(deviceTables.ContainsKey))
            {
                try
                {
                    foreach (DataRow d in deviceTables[key].Rows)
                    {
                        DevDataOpr.Inst._readData = d;
                        // A device whose last answer came in meanwhile is Normal, not TimeOut.
                        lock (_answered)
                        {
                            if (!_answered.ContainsKey(key))
                                break;
                            d["_ECODE"] = DataBase.ErrorCode.TimeOut;
                        }
                        Refrshed(d);
                    }

                }
                catch (Exception) {
                }
            }
            //超时，防止设备断电后上位机假死
            if (tmTimeOut.Interval == 40)
            {
                // At a 40 ms interval, the timer stops and any pending read is abandoned: the
                // current key is refreshed again and its queued messages are cleared. At any other
                // interval, it only flags the timeout and drops to 40 ms for one more tick.
                tmTimeOut.Stop();
                if (_isRead)
                {
                    _isRead = false;
                    knowRefresh(this._currentKey);
                    lastTime = DateTime.Now;
                    try
                    {
                        deviceBaseMode[this._currentKey].ClearMessage();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else
            {
                IsTimeOut = true;
                tmTimeOut.Interval = 40;
            }

            // After a disconnect, the first row of the current table is stamped SocketFailue
            // inside a transaction and published. If the table is empty, the previously held
            // _readData row is published instead.
            if (_isDisConect==true)
            {
                tmTimeOut.Stop();
                lastTime = DateTime.Now;
                IsTimeOut = false;
                DevDataOpr.Inst._readTable = deviceTables[this._currentKey];
                using (var rd = deviceTables[this._currentKey].CreateDataReader())
                {
                    if (rd.Read())
                    {
                        DevDataOpr.Inst._readData = rd.GetDataRow();
                        using (var trans = deviceTables[this._currentKey].DataSet.CreateSqliteTransaction())
                        {
                            DevDataOpr.Inst._readData["_ECODE"] = DataBase.ErrorCode.SocketFailue;
                            trans.Commit();
                        }
                    }
                    Refrshed?.Invoke(this._readData);
                }
            }
        }

        #region 显示进度信息
        /// <summary>
        /// Returns the pooled progress window already bound to bWorker. Failing that, it binds the
        /// first window whose BgWorker is null. It returns null when every window belongs to
        /// another worker, and callers read Message from it directly.
        /// </summary>
        private WpfApp.Form.SubForm.FrmProgress FrmProgress
        {
            get
            {
                FrmProgress progress = null;
                MessageBox.ProgressWindowPool.ProgressPool.ForEach(g =>
                {
                    if (progress == null)
                    {
                        if (g.Value?.BgWorker != null)
                        {
                            if (g.Value.BgWorker == this.bWorker)
                                progress = g.Key;
                        }
                    }
                });
                //遍历集合，取F为null，从集合中找一个实体给F
                if (progress == null)
                    MessageBox.ProgressWindowPool.ProgressPool.ForEach(g =>
                    {
                        if (progress == null)
                        {
                            if (g.Value?.BgWorker == null)
                            {
                                g.Value.BgWorker = this.bWorker;
                                progress = g.Key;
                            }
                        }
                    });
                return progress;
            }

        }

        /// <summary>
        /// Shows the progress window, which the device operation reports to, while operation runs;
        /// it is hidden when the operation ends.
        /// </summary>
        private void ShowProgress(System.Threading.Tasks.Task operation)
        {
            WpfApp.Form.SubForm.FrmProgress progress = FrmProgress;
            operation.ContinueWith(t => progress.Dispatcher.BeginInvoke(new Action(progress.Hide)));
            progress.ShowDialog();
        }
        #endregion
        /// <summary>
        /// 向录音机发送数据包后是否接受到确认
        /// </summary>
        public bool IsRead
        {
            get
            {
                return _isRead;
            }

            set
            {
                _isRead = value;
            }
        }
        /// <summary>
        /// 接受到的确认码，用于判断数据包是否发送成功
        /// </summary>
        /// <param name="key"></param>
        /// <param name="err"></param>
        private void RecAckEvents(string key, uint err)
        {
            // The first row of the table becomes _readData. The raw ack error code is shown in the
            // progress text.
            var data = deviceTables[key];
            using (var rd = data.CreateDataReader())
            {
                if (rd.Read())
                {
                    _readData = rd.GetDataRow();
                }
            }
            FrmProgress.Message = "Set up " + data.TableName + " Setting:" + err;
        }
        public void SetChannelPreset(DevOperate.DevMess dm, string chan)
        {
            _readMark = ReadMark.LoadChannel;
            // Every device operation arms the 40 ms timeout before sending, so TmTimeOut_Elapsed
            // handles a device that never acknowledges.
            tmTimeOut.Interval = 40;
            tmTimeOut.Enabled = true;
            IsTimeOut = false;
            _currentKey = dm.GetAskMode().Key;

            // The start index is the position of the first '.' in chan, clamped to 0. For "in.3"
            // it is 2; with no dot, -1 becomes 0.
            DevOperate.DevPreset.LoadFactory(dm, chan, Math.Max(chan.IndexOf('.'), 0), input: true, recAckEvent: RecAckEvents);
        }
        /// <summary>
        /// 预设工程导入
        /// </summary>
        /// <param name="dm"></param>
        /// <param name="path"></param>
        public void LoadFactory(DevOperate.DevMess dm, string path)
        {
            _readMark = ReadMark.LoadFact;
            tmTimeOut.Interval = 40;
            tmTimeOut.Enabled = true;
            _currentKey = dm.GetAskMode().Key;
            System.Threading.Tasks.Task load;
            try
            {
                load = DevOperate.DevPreset.LoadFactory(dm, path, 0, recAckEvent: RecAckEvents);
            }
            catch (System.Xml.XmlException e)
            {
                // A file that is not a preset (not XML) is told to the user; nothing is written.
                DevOperate.DevOprMain.ShowMsgHaveHandled(path + ": " + e.Message);
                return;
            }
            var devInf = dm.GetProDevInf();//测试设备使用协议版本和设备实际的协议版本是否一致
            ShowProgress(load);
        }
        /// <summary>
        /// 预设工程所有参数
        /// </summary>
        /// <param name="dm"></param>
        /// <param name="fac"></param>
        public void LoadFile(DevOperate.DevMess dm, DevOperate.DevFactory fac)
        {
            // LoadFile and SaveFactory return silently for an unregistered key. SetChannelPreset
            // and LoadFactory do not check.
            if (IsExistKey(dm.GetAskMode().Key) == false) return;
            tmTimeOut.Interval = 40;
            tmTimeOut.Enabled = true;
            _readMark = ReadMark.LoadFile;
            _fac = fac;
            DevOperate.DevPreset.LoadFile(dm, fac, recAckEvent: RecAckEvents);
        }
        /// <summary>
        /// 预设工程所有参数
        /// </summary>
        /// <param name="dm"></param>
        /// <param name="fileName"></param>
        public void SaveFactory(DevOperate.DevMess dm, string fileName)
        {
            if (IsExistKey(dm.GetAskMode().Key) == false) return;
            tmTimeOut.Interval = 40;
            tmTimeOut.Enabled = true;
            _readMark = ReadMark.SaveFact;
            _savePath = fileName;
            ShowProgress(DevOperate.DevPreset.SaveFactory(dm, fileName, 0, recAckEvent: RecAckEvents));
        }
        private System.Diagnostics.Stopwatch stopwatch;
        public bool IsCancel;
        private bool IsTimeOut;
        private string ReadingKey;
        #region  读操作
        /// <summary>
        /// 只支持bin文件或wx001文件
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="chan"></param>
        /// <returns></returns>
        public static bool InputFir(DataRow dr, string chan, string realfile)
        {
            // "*" asks the user for a file. Any other value is taken as a .bin or .wx001 path, and
            // other extensions return false.
            var path = chan;
            if (path == "*")
            {
                if (Services.Validate.CallOpenDialog("bin|*.bin|wx001|*.wx001", false, out path))
                {
                    DevDataOpr.Inst.IsCancel = false;
                    DevDataOpr.Inst.IsRead = true;
                    DevDataOpr.Inst.stopwatch = Stopwatch.StartNew();
                    if (Path.GetExtension(path) == ".bin")
                    {
                        DevOperate.AudioFile.GetLFirData(path, (drx, data, chunk) =>
                        {
                            dr["coef"] = data.cof;
                            dr["len"] = dr["coef"].ToString().Split(',').Length;
                        },
                        progress: i => { System.Diagnostics.Trace.WriteLine("process:" + i); }, dataFormat: DevOperate.AudioFile.DataFormat.Double);
                        // In the dialog branch, true means the file's coefficients are in dr.
                        return true;

                    }
                    else
                    {
                        DevOperate.AudioFile.GetFir(path, (drx, data, chunk) =>
                        {
                            dr["coef"] = data.cof;
                            dr["len"] = dr["coef"].ToString().Split(',').Length;
                        },
                        progress: (i,gg) => { System.Diagnostics.Trace.WriteLine("process:" + i); }, dataFormat: DevOperate.AudioFile.DataFormat.Double);
                        return true;

                    }
                }
                return false;
            }
            else if ((Path.GetExtension(path) == ".wx001") || (Path.GetExtension(path) == ".bin"))
            {

                int channels = 0;
                System.IO.Stream fRead = null;
                byte FilterType;
                byte FilterPage;
                bool isLFilter = true;//是否是低通滤波器
                // ftype 0 means low-pass. Any positive value is treated as another filter type,
                // and line 633 stores it back as 1.
                if ((FilterType = byte.Parse(dr["ftype"].ToString())) > 0)
                    isLFilter = false;
                FilterPage = byte.Parse(dr["fpage"].ToString());
                // ftype and fpage are parsed before this try, so a non-numeric value throws to the
                // caller instead of returning false.
                try
                {
                    fRead = System.IO.File.OpenRead(path);
                    if (Path.GetExtension(path) == ".bin")
                    {
                        if (WpfApp.FilterParam.ReadLSIFilterFile(fRead, out channels, (fir) =>
                        {
                            if (isLFilter)
                            {
                                fir.OfficeEquivalent(null, null, 0.3f, 0, out string r21_data);

                                // When the file's page matches the row's page, the low-pass path
                                // stores the converted data. Otherwise the page is overwritten
                                // with the row's and the raw data is stored.
                                if (FilterPage == fir.FilterPage)
                                    dr["coef"] = r21_data;
                                else
                                {
                                    fir.FilterPage = FilterPage;
                                    dr["coef"] = fir.ReadWLData;
                                }
                            }
                            else
                            {

                                if (FilterPage == fir.FilterPage)
                                    dr["coef"] = fir.ReadWLData;
                                else
                                {
                                    fir.FilterPage = FilterPage;
                                    dr["coef"] = fir.ReadWLData;
                                }
                            }
                            if (realfile != null)
                                WpfApp.Operation.DevDataOpr.Inst.FrmProgress.Message = realfile + " " + System.IO.Path.GetFileName(path) + " - Page[" + FilterPage + "]";
                        }) == false) throw new Exception("Read *.wx001 Failure!");
                    }
                    else
                    {
                        // For .wx001, the coefficients come from the .bin file with the same base
                        // name. For example, C:\f\a.wx001 reads C:\f/a.bin.
                        // A low-pass filter is stored converted, as from a .bin file; any other raw.
                        DevOperate.AudioFile.GetLFirData(Path.GetDirectoryName(path) + "/" + Path.GetFileNameWithoutExtension(path) + ".bin", (drx, data, chunck) =>
                        {
                            string r21_data = data.cof.ToString();
                            if (isLFilter)
                                data.cof.OfficeEquivalent(null, null, 0.3f, 0, out r21_data);
                            dr["coef"] = r21_data;
                        }, dataFormat: DevOperate.AudioFile.DataFormat.Float);
                        if (realfile != null)
                            WpfApp.Operation.DevDataOpr.Inst.FrmProgress.Message = realfile + " " + System.IO.Path.GetFileName(path);
                    }
                    // len is the count of comma-separated values: "0.1,0.2,0.3" gives 3.
                    dr["len"] = dr["coef"].ToString().Split(',').Length;

                    dr["ftype"] = isLFilter ? 0 : 1;
                    // chan is the file's path here; the filter goes to the row's own channel.
                    WriteFir(dr);

                    return true;
                }
                catch
                {
                    return false;
                }
                finally
                {
                    fRead?.Close();
                }

            }
            return false;
        }
        public static void WriteFir(DataRow dr, string chn = null)
        {

            string[] coef = dr["coef"].ToString().Split(',');
            var len = coef.Length;
            var datatable = DevDataOpr.Inst.deviceTables[dr["guid"] as string];
            using (var reader = datatable.CreateDataReader())
            {
                if (reader.Read())
                {
                    // dr is replaced by the first row of its table, so the model, port and frame
                    // below come from that row, not from the argument.
                    dr = reader.GetDataRow();
                    dr["coef"] = string.Join(",", coef);
                    dr["len"] = len;
                }
                using (var master = datatable.DataSet.CreateSqliteTransaction())
                {
                    master.Commit();
                }
            }
            byte head_len;
            if (dr["model"].Equals("R1"))
                head_len = 6;
            else
                head_len = 4;
            // The chunk count is ceil(len / (64 - head_len)). For R1, 130 values over 58 per chunk
            // give 3 chunks, and 12 is passed as the frame count.
            int numBytesPerChunk = 64 - head_len;
            var chunk = len / numBytesPerChunk + (len % numBytesPerChunk > 0 ? 1 : 0);
            DevDataOpr.Inst._tempDic = DevDataOpr.GetWriteFirFrame(dr, chn);
            // The frames go to dr's device, and ReadDevFinished tells of dr once they are out; a read
            // still going on puts no more values over the coefficients written.
            DevDataOpr.Inst._currentKey = dr["guid"] as string;
            DevDataOpr.Inst._readData = dr;
            DevDataOpr.Inst._firRead = null;
            DevDataOpr.Inst.LaunchAction(DataBase.ControlingGroup.GET_FIR, chunk * 4, (list) =>
            {
                list.AddRange(DevDataOpr.Inst._tempDic);
            });
            System.Threading.Thread.Sleep(21);
        }
        public static Queue<DevOperate.DataFrame> GetWriteFirFrame(DataRow dr, string chn = null)
        {
            var itemList = DataBase.ParameterField.LookupFrame(dr.Channel(chn));
            // When chn is given, the fifth character of the chn column must be a digit, or
            // indexing or byte.Parse throws.
            byte get_setnum = chn == null ? (byte)0 : byte.Parse(dr["chn"].ToString()[4] + "");
            FIRParam pr = new FIRParam();
            pr.Ops = Mode.WRITE;
            pr.Type = FilterType.FIR;
            pr.BankNum = byte.Parse(dr["fpage"] + "");
            pr.SetNum = get_setnum;
            pr.SetNum = itemList.Item2;
            byte[] coef;
            string[] datastring = dr["coef"].ToString().Split(',');
            coef = new byte[datastring.Length * 4];
            // Each float takes 4 bytes in reverse of BitConverter order. On a little-endian host,
            // 1.0f becomes 3F 80 00 00, so coef holds 4 bytes per value.
            for (int j = 0; j < datastring.Length; j++)
            {
                var tempData = BitConverter.GetBytes(float.Parse(datastring[j]));
                for (int i = 0; i < 4; i++)
                    coef[i + j * 4] = tempData[3 - i];
            }
            pr.Coef = coef;
            if (dr["model"].Equals("R1"))
                pr.Head_len = 6;
            else
            {
                pr.Head_len = 4;
                pr.DevPort = dr["port"].ToString();
            }
            FIRDataSet firDataSet = new FIRDataSet(pr.Ops == Mode.READ, itemList.Item1, pr.SetNum, pr.BankNum, pr.Type, pr.Coef);
            // For R1, frames are addressed through the row's ip; other models pass no resolver and
            // use the port set above.
            var master = DevProtocol.ToFrameMaster(pr, dr["model"].Equals("R1") ? t => dr["ip"] : (Func<uint, object>)null);
            var _tempDic = new Queue<DevOperate.DataFrame>();
            firDataSet.Enwzh(dr["model"].Equals("R1"), ref _tempDic,
                g1 =>
                {
                    // An encoding failure marks the row ParamError instead of throwing.
                    dr["_ECODE"] = ErrorCode.ParamError;
                },
                protocolErrorCode: StaticClass.x450Errors,
                master: master);
            return _tempDic;
        }
        public static void OutputFir(DataRow dr, string chan, string realfile)
        {

            if (chan == "*")
            {
                // Only "*" saves to a file. Any other chan is passed to InputFir, which loads from
                // that path and writes to the device.
                if (Services.Validate.CallSaveDialog("FIR Coef(*.wx001)|*.wx001|audioFile(*.bin)(只保存滤波器不保存模式为*.bin)|*.bin", out string path))
                {
                    var ext = System.IO.Path.GetExtension(path).ToLower();
                    if (ext == ".wx001")
                    {
                        FilterParam flt = new FilterParam()
                        {
                            ExtendedString = StrHelper.ErrorCodeToString(dr),
                            FilterType = dr["ftype"].ToString(),
                            FilterData = dr["coef"].ToString().Split(',').Select(g => float.Parse(g)).ToArray()
                        };
                        FilterParam.WriteLSIFilter(path, flt, 1u);
                    }
                    else if (ext == ".bin")
                    {
                        DevOperate.AudioFile.SetFir(path, float.Parse(dr["rate"].ToString()), dr["coef"].ToString().Split(',').Select(g => float.Parse(g)).ToArray(), progress: i =>
                        {
                            System.Diagnostics.Trace.WriteLine("count:" + i);
                        });
                    }
                    else
                    {
                        // The extension is compared in lower case. Anything other than .wx001 or
                        // .bin throws.
                        throw new Exception("保存文件名后缀出错");
                    }

                }

            }
            else
            {
                DevDataOpr.InputFir(dr, chan, realfile);
            }
        }
        /// <summary>
        /// 读取HPF和LPF的系数
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="progress"></param>
        internal void ReadFIR(DataRow dr, DevMess dm, string guid)
        {
            //FIR Filter
            WpfApp.Operation.DevDataOpr.Inst.FrmProgress.Message = dr["name"] + "(Read ...) ";
            ReadFIRData(dr, dm, guid);
        }

        /// <summary>The values of the FIR read going on, in the order their chunks came.</summary>
        private List<string> _firRead;

        /// <summary>
        /// ReadFIR without its progress text: asks the device for the FIR of dr's channel (its port
        /// and fpage, len values) and, once every chunk is in, puts the values into the device's row
        /// (coef, len) on the thread DevDataOpr was made on, and ReadDevFinished tells of dr.
        /// </summary>
        internal void ReadFIRData(DataRow dr, DevMess dm, string guid)
        {
            List<string> read = _firRead = new List<string>();
            int chunks = 0, got = 0;
            // Taken here: the replies come on the link's thread, while the page writes these rows on its own.
            byte fiSet = byte.Parse(dr["port"] as string);
            var row = DevDataOpr.Inst.deviceGuid[dr["guid"] as string];
            _tempDic.Clear();
            DevDataOpr.Inst.GetWzHData(dm, g =>
            {
                FIRParam fp = new FIRParam(Mode.READ, FilterType.FIR, 0, 0, 0);
                DevDataOpr.Inst.GetPwTable(dr["guid"] as string, ts =>
                fp.Update(ts));
                g.Enwzh(isR1: false, ref _tempDic, (xa) =>
                {
                    dr["_ECODE"] = ErrorCode.ParamError;
                },
                masterHandle: ((BaseMode x) => x.WQHA(null, 56, null, false)),
                ackFrameLen: g.WaitAckLen, protocolErrorCode: StaticClass.x450Errors, dataFIRReceive: (data) =>
                {
                    // The handler of an earlier read stays on the link; its replies add to none.
                    if (read != _firRead)
                        return;
                    // A reply is accepted only if its set number equals the row's port and its
                    // bank, operation and type equal fp. Other replies are ignored.
                    byte firchn = data.SetNum;
                    if ((data.BankNum == fp.BankNum) && (firchn == fiSet) && (data.Ops == fp.Ops) && (data.Type == fp.Type))
                    {
                        if (data.Ops == Mode.READ)
                        {
                            // Four bytes per coefficient: a 256-byte Coef gives 64 values. They
                            // follow those of the chunks before.
                            string[] values = new string[data.Coef.Length / 4];
                            var valueList = data.GetFloat();
                            for (int i = 0; i < valueList.Count; i++)
                            {
                                values[i] = valueList[i].ToString();
                            }

                            read.AddRange(values);
                            if (++got != chunks)
                                return;
                            SendOrPostCallback done = _ =>
                            {
                                row["coef"] = string.Join(",", read);
                                row["len"] = read.Count;
                                ReadFinished(dr);
                            };
                            if (_context != null)
                                _context.Post(done, null);
                            else
                                done(null);
                        }
                    }
                });
            });
            // _tempDic must already be filled by the GetWzHData callback when this count is taken.
            chunks = _tempDic.Count;
            // The read is told of by its last chunk, not once the questions are out.
            _readData = null;
            DevDataOpr.Inst.LaunchAction(DataBase.ControlingGroup.GET_FIR, chunks, (list) =>
             {
                 list.AddRange(_tempDic);
             });
        }
        #endregion
        #region 整个读过程事件处理
        public event Action<DataRow> ReadDevFinished;
        private void ReadFinished(DataRow dr)
        {
            _readMark = ReadMark.Read;
            ReadDevFinished?.Invoke(dr);
        }
        #endregion
        #region  拷贝
        public bool Copy(DataRow[] groupRows, string target, string mGuid = "")
        {
            // Only the first group row is the source. Both source and target must be registered,
            // or nothing is sent.
            if (IsExistKey(groupRows[0]["guid"]) == false) return false;
            if (IsExistKey(target) == false) return false;
            var sourceRow = deviceGuid[groupRows[0]["guid"] as string];
            _currentKey = sourceRow["guid"].ToString();
            var targetRow = deviceGuid[target];

            stopwatch = Stopwatch.StartNew();

            _tempDic.Clear();

            var frameDic = new List<DataFrame>();
            var dataFrameDic = DataFrame.PackRead(sourceRow, deviceBaseMode[target].GetAskMode(), "ip_o", "coef", "len", "ope");
            dataFrameDic.ForEach(g => frameDic.AddRange(g.Item1));

            // dataFrameDic now holds only the write pack, so _totalFrameCount and the launch count
            // follow it, while frameDic carries reads and writes.
            dataFrameDic = DataFrame.PackWrite(sourceRow, deviceBaseMode[target].GetAskMode(), "ip_i", "coef", "len", "ope");
            dataFrameDic.ForEach(g => frameDic.AddRange(g.Item1));
            _totalFrameCount = dataFrameDic.Count;
            if (MDBOpen.Inst.deviceGuid.IsExistGuid(target))
                WpfApp.Operation.DevDataOpr.Inst.FrmProgress.Message = _readData["name"] + " Copy to " + MDBOpen.Inst.deviceModify(target, "name") + " ...  v1.1.7" + " ...  0%" + "<" + ErrorCode.Normal + ">" + "<Old Size" + "(" + ErrorCode.Normal + ")>";
            else
                WpfApp.Operation.DevDataOpr.Inst.FrmProgress.Message = _readData["name"] + " Copy to " + MDBOpen.Inst.deviceModify(target, "name") + " ...  v1.1.7" + " ...  0%" + "<" + ErrorCode.Normal + ">" + "<Old Size" + "(" + ErrorCode.Normal + ")>";
            _readMark = ReadMark.Copy;
            tmTimeOut.Interval = 40;
            tmTimeOut.Enabled = true;
            object name = sourceRow[ParameterField.Name.ToString()];
            if (string.IsNullOrWhiteSpace(mGuid) == false)
                sourceRow[ParameterField.Name.ToString()] = target + "#" + mGuid;
            LaunchAction(DataBase.ControlingGroup.PANAL, dataFrameDic.Count, list =>
            {
                list.AddRange(frameDic);
                frameDic.Clear();
            });
            sourceRow[ParameterField.Name.ToString()] = name;
            return true;
        }
        #endregion
        #region  读所有参数
        public bool ReadAllDevData(DataRow[] drs = null)
        {

            _tempDic.Clear();
            var frameDic = new List<DataFrame>();
            WpfApp.Operation.DevDataOpr.Inst.FrmProgress.IsRead = true;
            // With drs null, every row of deviceGuid is read. Rows whose guid is not registered
            // are skipped in both branches.
            if (drs == null)
                foreach (DataRow row in deviceGuid.Rows)
                {
                    if (!deviceGuid.IsExistGuid(row["guid"]))
                    {
                        continue;
                    }
                    var dataFrameDic = DataFrame.PackRead(row, deviceBaseMode[row[ParameterField.guid.ToString()] as string].GetAskMode(), "ip");
                    dataFrameDic.ForEach(g => frameDic.AddRange(g.Item1));

                }
            else
                foreach (DataRow row in drs)
                {
                    if (!deviceGuid.IsExistGuid(row["guid"]))
                    {
                        continue;
                    }
                    var dataFrameDic = DataFrame.PackRead(row, deviceBaseMode[row[ParameterField.guid.ToString()] as string].GetAskMode(), "ip");
                    dataFrameDic.ForEach(g => frameDic.AddRange(g.Item1));
                }
            _totalFrameCount = frameDic.Count;
            stopwatch = Stopwatch.StartNew();
            _readMark = ReadMark.ReadAll;
            // The list is copied into the launcher and then cleared, so frames from this call are
            // sent once.
            LaunchAction(DataBase.ControlingGroup.START_STOP, frameDic.Count, list =>
            {
                list.AddRange(frameDic);
                frameDic.Clear();
            });
            return true;
        }
        #endregion
        #region 刷新单个参数
        public event Action<DataRow> Refrshed;
        #region ref
        public void RefreshSingle(DataRow row, NetDev netDev = null)
        {
            string key = row[ParameterField.guid.ToString()] as string;
            if (this.IsExistKey(key) == false) return;
            ErrorCode er = ErrorCode.Initi;
            using (var trans = row.Table.DataSet.CreateSqliteTransaction())
            {
                row[ParameterField.State.ToString()] =
                    er;
            }
            // Searching holds the ProId, or 0xffff without netDev, only while Refrshed handlers
            // run, so handlers must read it synchronously.
            row[ParameterField.Searching.ToString()] = netDev?.ProId ?? 0xffff;
            Refrshed?.Invoke(row);
            row[ParameterField.Searching.ToString()] = null;
        }
        public void ForceRefresh(DataRow dr)
        {
            dr[ParameterField.Searching.ToString()] = 0xffff;
            Refrshed?.Invoke(dr);
            dr[ParameterField.Searching.ToString()] = null;
        }
        public void Refresh(DataRow row, NetDev netDev = null)
        {
            string key = row[ParameterField.guid.ToString()] as string;
            if (IsExistKey(key) == false) return;
            _tempDic.Clear();
            // Every row of the row's table is reset to Initi, not only the one passed.
            foreach (DataRow r1 in row.Table.Rows)//刷新单个参数设备状态，很好BUG，选择一个设备状态刷新所有设备，已修复
            {
                r1["_ECODE"] = ErrorCode.Initi;
            }
            stopwatch = Stopwatch.StartNew();
            var addr = this.deviceBaseMode[key].GetAskMode();
            addr.Port = DataOpr.PORT;
            // netDev's address takes precedence over the row's ip column.
            addr.IPEndPoint = new System.Net.IPEndPoint(System.Net.IPAddress.Parse(netDev == null ? row["ip"] as string : netDev.Address), Const.SocketPort);

            knowRefresh(key);
            // Four information queries are sent in this order before the timeout is armed below.
            this.deviceBaseMode[key].AMBA(addr, Information.DEVICE, 32, 4, StaticClass.x450Errors, null);
            this.deviceBaseMode[key].AMBA(addr, Information.VERSIONBOOT, 32, 4, StaticClass.x450Errors, null);
            this.deviceBaseMode[key].AMBA(addr, Information.VERSIONDSP0, 32, 4, StaticClass.x450Errors, null);
            this.deviceBaseMode[key].AMBA(addr, Information.VERSIONDSP1, 32, 4, StaticClass.x450Errors, null);

            IsTimeOut = false;
            deviceTables.TryGetValue(key, out _readTable);


            _readMark = ReadMark.Refresh;
            tmTimeOut.Interval = 40;
            tmTimeOut.Enabled = true;
        }
        public void SysnChannel(DataRow dr, DevMess dm, string chnType, string oriChn, string newChn, string param)
        {
        }
        #endregion
        #endregion
    }
}
