// Native calibration core: finds the chessboard in frames, keeps the good frames and computes the
// camera's intrinsics with OpenCV. Exported with C linkage for NativeMethods.
#include <opencv2/calib3d.hpp>
#include <opencv2/imgproc.hpp>
#include <algorithm>
#include <cmath>
#include <memory>
#include <vector>

namespace melveLia { namespace SDK { namespace CameraCalibration { namespace CalibCvApp {

// Read by CalibratorFrameCharacteristics.Assign up to Corners; keep the layouts in step.
struct CFrameCharacteristics
{
  double Timestamp;
  float Pose[6]; // translation x, y, z in cell-size units, then angles x, y, z in degrees
  int Columns;
  int CornerCount;
  const cv::Point2f* Corners;
  std::vector<cv::Point2f> CornerStore;
};

// Laid out as CameraIntrinsic.
struct CIntrinsic
{
  int ImageWidth, ImageHeight;
  double Fx, Fy, Cx, Cy, K1, K2, P1, P2, K3;
};

struct CGoodFrame
{
  std::vector<cv::Point2f> Corners;
  double Time;
  int Number;
  cv::Mat Pixels;
  double Error;
};

class CApp
{
public:
  int CellSize = 100, Hrz = 12, Vrt = 6;
  bool Anim = true;
  float Rate = 25;
  cv::Size ImageSize;
  std::vector<CGoodFrame> Good;
  std::vector<std::unique_ptr<CFrameCharacteristics>> Chars;
  std::unique_ptr<CFrameCharacteristics> Probe;
  bool Calibrated = false;
  cv::Mat K, Dist;
  double Rms = 0;

  void Clear()
  {
    Good.clear();
    Chars.clear();
    Calibrated = false;
  }

  std::vector<cv::Point3f> Board() const
  {
    std::vector<cv::Point3f> board;
    for (int y = 0; y < Vrt; ++y)
      for (int x = 0; x < Hrz; ++x)
        board.emplace_back(x * CellSize, y * CellSize, 0);
    return board;
  }

  // Pose from the last calibration's camera, or before one a camera with focal length = image width.
  CFrameCharacteristics* Describe(const std::vector<cv::Point2f>& corners, cv::Size size, double time) const
  {
    CFrameCharacteristics* c = new CFrameCharacteristics();
    c->Timestamp = time;
    c->Columns = Hrz;
    c->CornerStore = corners;
    c->CornerCount = (int)corners.size();
    c->Corners = c->CornerStore.data();
    cv::Mat k = Calibrated ? K : (cv::Mat)(cv::Mat_<double>(3, 3) << size.width, 0, size.width / 2.0, 0, size.width, size.height / 2.0, 0, 0, 1);
    cv::Mat r, t, rotation, q1, q2;
    cv::solvePnP(Board(), corners, k, Calibrated ? Dist : cv::Mat(), r, t);
    cv::Rodrigues(r, rotation);
    cv::Vec3d angles = cv::RQDecomp3x3(rotation, q1, q2);
    for (int i = 0; i < 3; ++i)
    {
      c->Pose[i] = (float)t.at<double>(i);
      c->Pose[3 + i] = (float)angles[i];
    }
    return c;
  }

  bool Calibrate(bool fine)
  {
    if (Good.size() < 3)
      return false;
    std::vector<std::vector<cv::Point3f>> objects(Good.size(), Board());
    std::vector<std::vector<cv::Point2f>> images;
    for (const CGoodFrame& g : Good)
      images.push_back(g.Corners);
    std::vector<cv::Mat> r, t;
    cv::Mat errors;
    Rms = cv::calibrateCamera(objects, images, ImageSize, K, Dist, r, t, cv::noArray(), cv::noArray(), errors,
                              fine ? 0 : cv::CALIB_FIX_K3);
    for (size_t i = 0; i < Good.size(); ++i)
      Good[i].Error = errors.at<double>((int)i);
    Calibrated = true;
    return true;
  }
};

}}}}

using namespace melveLia::SDK::CameraCalibration::CalibCvApp;

extern "C" {

CApp* getCalApp() { return new CApp(); }

void closeCalApp(CApp* app) { delete app; }

void Delete(void* p) { ::operator delete(p); }

void DeleteMat(cv::Mat* m, unsigned flags)
{
  if (flags & 1)
    delete m;
  else
    m->~Mat();
}

const char16_t* GetBuffer(const char16_t* const* handle) { return *handle; }

bool configApp(CApp* app, int cellSize, int hrz, int vrt, bool anim, float rate)
{
  if (cellSize <= 0 || hrz < 3 || vrt < 3 || !(rate > 0))
    return false;
  app->CellSize = cellSize;
  app->Hrz = hrz;
  app->Vrt = vrt;
  app->Anim = anim;
  app->Rate = rate;
  app->Clear();
  return true;
}

void clearApp(CApp* app) { app->Clear(); }

int getGoodFrameCount(CApp* app) { return (int)app->Good.size(); }

int getFrameCharacteristicsCount(CApp* app) { return (int)app->Chars.size(); }

CFrameCharacteristics* getFrameCharacteristicsAt(CApp* app, int i) { return app->Chars[i].get(); }

// Looks for the whole grid; with keep, records the characteristics (null for no grid) and keeps a
// frame with the grid as a good frame. Without keep, the result lives until the next such call.
CFrameCharacteristics* analyseFrame(CApp* app, const unsigned char* bgra, int width, int height, double time, bool keep)
{
  cv::Mat image(height, width, CV_8UC4, (void*)bgra), gray;
  cv::cvtColor(image, gray, cv::COLOR_BGRA2GRAY);
  std::vector<cv::Point2f> corners;
  std::unique_ptr<CFrameCharacteristics> c;
  if (cv::findChessboardCorners(gray, cv::Size(app->Hrz, app->Vrt), corners, cv::CALIB_CB_ADAPTIVE_THRESH | cv::CALIB_CB_NORMALIZE_IMAGE))
  {
    cv::cornerSubPix(gray, corners, cv::Size(5, 5), cv::Size(-1, -1),
                     cv::TermCriteria(cv::TermCriteria::EPS + cv::TermCriteria::COUNT, 30, 0.01));
    c.reset(app->Describe(corners, image.size(), time));
  }
  CFrameCharacteristics* result = c.get();
  if (!keep)
    app->Probe = std::move(c);
  else
  {
    if (c)
    {
      app->ImageSize = image.size();
      int number = app->Anim ? (int)std::lround(time * app->Rate) : (int)app->Chars.size();
      app->Good.push_back({corners, time, number, image.clone(), 0});
    }
    app->Chars.push_back(std::move(c));
  }
  return result;
}

const unsigned char* getGoodFrame(CApp* app, int idx, double* time, int* number, double* error, int* width, int* height)
{
  if (idx < 0 || idx >= (int)app->Good.size())
    return nullptr;
  const CGoodFrame& g = app->Good[idx];
  *time = g.Time;
  *number = g.Number;
  *error = g.Error;
  *width = g.Pixels.cols;
  *height = g.Pixels.rows;
  return g.Pixels.data;
}

bool calibrate(CApp* app, bool fineMode) { return app->Calibrate(fineMode); }

bool getIntrinsic(CApp* app, CIntrinsic* intrinsic, double* error)
{
  if (!app->Calibrated)
    return false;
  const double* d = app->Dist.ptr<double>();
  *intrinsic = {app->ImageSize.width, app->ImageSize.height, app->K.at<double>(0, 0), app->K.at<double>(1, 1),
                app->K.at<double>(0, 2), app->K.at<double>(1, 2), d[0], d[1], d[2], d[3], d[4]};
  *error = app->Rms;
  return true;
}

// Drops the good frames whose error is more than twice the total average, then calibrates again.
bool optimizeFrames(CApp* app, bool fineMode)
{
  if (!app->Calibrated)
    return false;
  double limit = 2 * app->Rms;
  app->Good.erase(std::remove_if(app->Good.begin(), app->Good.end(), [limit](const CGoodFrame& g) { return g.Error > limit; }),
                  app->Good.end());
  return app->Calibrate(fineMode);
}

}
